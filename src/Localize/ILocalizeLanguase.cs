/*
 * Maps the system's language setting to a LocalizeLanguage value.
 */
namespace Seldalia.AppCommon.Localize
{
    /// <summary>
    /// システムのローカライズ設定を取得するロジック
    /// </summary>
    public interface ILocalizeLanguase
    {
        LocalizeLanguage GetLocalizeLanguaseInSystemLanguase();
    }
}
