/*
 * Each name except Any must match an action in the manager's InputActionAsset, which looks actions
 * up by ToString.
 */
namespace Seldalia.AppCommon.UserInput
{
    /// <summary>
    /// Input Systemのアクション名（Anyはどのアクションの入力でも呼ばれる）
    /// </summary>
    public enum UserInputActionMap
    {
        Navigate,
        Submit,
        Cancel,
        Next,
        Previous,
        KeyGuide,
        Export,
        Mute,
        ScrollWheel,
        ScrollCloseUp,
        Any,
    }
}
