/*
 * What UserInputManager reads from a model: its handlers, its key guide image and mode, and its
 * long-hold flags.
 */
namespace Seldalia.AppCommon.UserInput
{
    /// <summary>
    /// UserInputManagerのスタックに積んで入力を受け取るモデル
    /// </summary>
    public interface IUserInputActionModel
    {
        UserInputAction[] UserInputActionArray { get; }

        /// <summary>
        /// 方向入力の長押しで連続して処理をするか
        /// </summary>
        bool IsLongHoldInputProcess { get; }

        /// <summary>
        /// ABaseUserInputViewer sets it true once the hold delay passes.
        /// </summary>
        bool IsEnableLongHoldInput { get; set; }

        /// <summary>
        /// キーガイドのスプライト名
        /// </summary>
        string GetKeyGuideImagePath();

        KeyGuideViewMode KeyGuideViewModeType { get; set; }
    }
}
