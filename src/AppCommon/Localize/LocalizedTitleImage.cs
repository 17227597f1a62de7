/*
 * Same as LocalizedUIImage, but it loads from, and compares against, the title sprite atlas path
 * instead of the UI atlas path.
 */
using UnityEngine;
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.Localize
{
    public class LocalizedTitleImage : LocalizedUIImage
    {
        protected override string GetLocalizeContentFilePath()
        {
            return Singleton<AssetPathManager>.Instance.GetTitleSpriteAtlasPath();
        }
    }
}
