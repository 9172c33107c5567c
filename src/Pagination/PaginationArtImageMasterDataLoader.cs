/*
 * Loads pagination layout master data by handing the shared loader base the page layout path held
 * by the AssetPathManager singleton.
 */
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.Pagination
{
    public class PaginationArtImageMasterDataLoader : ABaseMasterDataLoader<PaginationArtImageMasterData>
    {
        protected override string GetLocalizeContentFilePath()
        {
            return Singleton<AssetPathManager>.Instance.GetPageLayoutDataPath();
        }
    }
}
