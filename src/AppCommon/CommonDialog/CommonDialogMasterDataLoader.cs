using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.CommonDialog
{
    /// <summary>
    /// Supplies only the asset path of the dialog master data. Loading is done by the base loader.
    /// </summary>
    public class CommonDialogMasterDataLoader : ABaseMasterDataLoader<CommonDialogMasterData>
    {
        protected override string GetLocalizeContentFilePath()
        {
            return Singleton<AssetPathManager>.Instance.GetDialogInfoPath();
        }
    }
}
