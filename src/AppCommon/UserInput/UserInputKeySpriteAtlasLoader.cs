/*
 * Tells the shared sprite-atlas loading base which asset to load by supplying the input-key sprite
 * atlas path taken from the AssetPathManager singleton.
 */
namespace Seldalia.AppCommon.UserInput
{
    using global::System.Threading.Tasks;
    using Seldalia.AppCommon.AssetLoader;
    using Seldalia.AppCommon.System;
    using UnityEngine;

    public class UserInputKeySpriteAtlasLoader : ABaseSpriteAtlasLoader
    {
        protected override string GetAssetPath()
        {
            return Singleton<AssetPathManager>.Instance.GetInputKeySpriteAtlasPath();
        }
    }
}
