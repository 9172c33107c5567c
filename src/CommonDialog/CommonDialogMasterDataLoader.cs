/*
 * Loads the dialog info master data through the base loader, taking the asset path from
 * AssetPathManager.
 */
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.CommonDialog
{
    public class CommonDialogMasterDataLoader : ABaseMasterDataLoader<CommonDialogInfoMasterData>
    {
        protected override string GetLocalizeContentFilePath()
        {
            return Singleton<AssetPathManager>.Instance.GetDialogInfoPath();
        }
    }
}
