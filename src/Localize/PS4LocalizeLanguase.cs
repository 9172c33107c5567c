/*
 * Language source for PS4 that ignores the system setting and always reports English;
 * LocalizeManager uses it on that platform.
 */
namespace Seldalia.AppCommon.Localize
{
    /// <summary>
    /// PS4のローカライズ設定を制御するロジック
    /// </summary>
    public class PS4LocalizeLanguase : ILocalizeLanguase
    {
        /// <summary>
        /// システムのローカライズ設定を取得するメソッド
        /// </summary>
        /// <returns>システムのローカライズ設定</returns>
        public LocalizeLanguage GetLocalizeLanguaseInSystemLanguase()
        {
            return LocalizeLanguage.English;
        }
    }
}
