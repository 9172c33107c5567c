/*
 * Picks one of two dialog background sizes; Small is the default value 0.
 */
namespace Seldalia.AppCommon.CommonDialog
{
    /// <summary>
    /// ダイアログの背景の大きさ
    /// </summary>
    public enum DialogBackgroundType
    {
        Small,
        Large,
    }
}
