/*
 * Gives the base atlas loader the soundtrack UI atlas path from the asset path manager. All
 * loading and release behaviour comes from the base class.
 */
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.System;
using Seldalia.FS03Common.System;

namespace Seldalia.FS03Common.Soundtrack
{
    public class SoundtrackUISpriteAtlasLoader : ABaseSpriteAtlasLoader
    {
        protected override string GetAssetPath()
        {
            return SingletonMonoBehaviour<FS03CommonAssetPathManager>.Instance
                .GetSoundtrackUISpriteAtlasPath();
        }
    }
}
