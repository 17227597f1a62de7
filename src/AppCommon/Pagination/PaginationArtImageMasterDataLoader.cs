using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.Pagination
{
    /// <summary>
    /// Supplies only the asset path of the page layout master data, which follows the art or
    /// credit data that AssetPathManager has selected. Loading is done by the base loader.
    /// </summary>
    public class PaginationArtImageMasterDataLoader : ABaseMasterDataLoader<PaginationArtImageMasterData>
    {
        protected override string GetLocalizeContentFilePath()
        {
            return Singleton<AssetPathManager>.Instance.GetPageLayoutDataPath();
        }
    }
}
