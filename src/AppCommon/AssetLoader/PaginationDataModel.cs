/*
 * Pairs the sprite atlas record with the page layout record for one paginated set, such as artwork
 * or credits.
 */
using UnityEngine;

namespace Seldalia.AppCommon.AssetLoader
{
    public class PaginationDataModel
    {
        /// <summary>SpritePath用のデータモデル</summary>
        public AssetDataModel SpriteAtlasData { get; set; }
        /// <summary>スプライト変位データへのアクセス用モデル</summary>
        public AssetDataModel PageLayoutData { get; set; }
    }
}
