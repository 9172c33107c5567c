/*
 * Maps the device's Unity system language to a game language. Spanish is split into Mexican and
 * plain Spanish by the .NET culture name, and any language not listed falls back to English.
 */
using UnityEngine;

namespace Seldalia.AppCommon.Localize
{
    /// <summary>
    /// デフォルトのローカライズ設定を制御するロジック
    /// </summary>
    public class DefaultLocalizeLanguase : ILocalizeLanguase
    {
        /// <summary>
        /// Compared with CurrentCulture.Name, because SystemLanguage reports only "Spanish" with no
        /// region.
        /// </summary>
        private const string MexicanSpanish = "es-MX";

        /// <summary>
        /// システムのローカライズ設定を取得するメソッド
        /// </summary>
        /// <returns>システムのローカライズ設定</returns>
        public LocalizeLanguage GetLocalizeLanguaseInSystemLanguase()
        {
            Debug.LogFormat("システム設定言語：{0}", Application.systemLanguage.ToString());

            switch (Application.systemLanguage)
            {
                case SystemLanguage.Japanese:
                    return LocalizeLanguage.Japanese;
                case SystemLanguage.English:
                    return LocalizeLanguage.English;
                case SystemLanguage.French:
                    return LocalizeLanguage.French;
                case SystemLanguage.German:
                    return LocalizeLanguage.German;
                case SystemLanguage.Italian:
                    return LocalizeLanguage.Italian;
                case SystemLanguage.Spanish:
                    // Only an exact culture-name match picks Mexican Spanish; any other Spanish
                    // culture gets plain Spanish.
                    if (global::System.Globalization.CultureInfo.CurrentCulture.Name == MexicanSpanish)
                    {
                        return LocalizeLanguage.MexicanSpanish;
                    }

                    return LocalizeLanguage.Spanish;
                case SystemLanguage.Portuguese:
                    // Every Portuguese system language maps to Brazilian Portuguese.
                    return LocalizeLanguage.BrazilianPortuguese; //Portuguese（ポルトガル語）はBrazilianPortugueseに対応
                case SystemLanguage.Korean:
                    return LocalizeLanguage.Korean;
                case SystemLanguage.ChineseTraditional:
                    return LocalizeLanguage.ChineseTraditional;
                case SystemLanguage.ChineseSimplified:
                    return LocalizeLanguage.ChineseSimplified;
                case SystemLanguage.Polish:
                    return LocalizeLanguage.Polish;
                case SystemLanguage.Russian:
                    return LocalizeLanguage.Russian;
                case SystemLanguage.Thai:
                    return LocalizeLanguage.Thai;
                // Any system language without a case above, such as Dutch, gets English.
                default:
                    return LocalizeLanguage.English;
            }
        }
    }
}
