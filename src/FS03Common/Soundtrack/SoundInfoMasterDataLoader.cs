/*
 * Gives the generic master data loader the path of the sound master data, read from the FS03 asset
 * path manager singleton, so it can load SoundInfoMasterData.
 */
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.System;
using Seldalia.FS03Common.System;

namespace Seldalia.FS03Common.Soundtrack
{
    public class SoundInfoMasterDataLoader : ABaseMasterDataLoader<SoundInfoMasterData>
    {
        protected override string GetLocalizeContentFilePath()
        {
            return SingletonMonoBehaviour<FS03CommonAssetPathManager>.Instance.GetSoundMasterDataPath();
        }
    }
}
