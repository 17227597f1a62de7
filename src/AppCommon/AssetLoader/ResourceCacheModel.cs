/*
 * Wraps one asset loaded through Resources with a reference count. Each LoadAsset call loads only
 * while Asset is null and then increments the count. Each RemoveAssetReference call decrements it
 * and unloads the asset once the count reaches zero or below.
 */
using System.Threading.Tasks;
using UnityEngine;
using Seldalia.AppCommon.Extension;

namespace Seldalia.AppCommon.AssetLoader
{
    public class ResourceCacheModel
    {
        public Object Asset { get; private set; }

        public int ReferenceCount { get; private set; }

        /// <summary>Subフォルダのアセットロード</summary>
        public async Task LoadAsset(string path)
        {
            if (Asset == null)
            {
                Asset = await Resources.LoadAsync(path);
            }

            ReferenceCount++;
        }

        /// <summary>アセットの解放</summary>
        public void RemoveAssetReference()
        {
            ReferenceCount--;
            if (ReferenceCount <= 0)
            {
                Resources.UnloadAsset(Asset);
            }
        }

    }
}
