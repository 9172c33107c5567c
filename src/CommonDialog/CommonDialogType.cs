/*
 * Identifies a common dialog; None is the enum's default value 0, so an unset field reads as no
 * dialog open.
 */
namespace Seldalia.AppCommon.CommonDialog
{
    /// <summary>
    /// ダイアログの種類（None:ダイアログを開いていない）
    /// </summary>
    public enum CommonDialogType
    {
        None,
        BackToTop,
        Exporting,
        PS4NotCapacity,
        PCNotInstalledFromSteam,
    }
}
