namespace Seldalia.AppCommon.UserInput
{
    /// <summary>
    /// キーガイドの表示方法
    /// NotShow:表示しない ShowSelf・NeedSupport:求められたら表示 FullIfPadUsed:パッド入力時のみ表示
    /// </summary>
    public enum KeyGuideViewMode
    {
        NotShow,
        ShowSelf,
        NeedSupport,
        FullIfPadUsed,
    }
}
