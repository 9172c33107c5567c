/*
 * One value for each InputAction event: started, performed and canceled.
 */
namespace Seldalia.AppCommon.UserInput
{
    /// <summary>
    /// 入力を受け取るInputActionのフェーズ
    /// </summary>
    public enum ActionType
    {
        Started,
        Performed,
        Canceled,
    }
}
