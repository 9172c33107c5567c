/*
 * None is 0 and so the default; UserDataManager treats it as unset and falls back to the system
 * language. Renaming a member changes its folder.
 */
namespace Seldalia.AppCommon.Localize
{
    /// <summary>
    /// ローカライズ言語
    /// 名前はローカライズされたアセットのフォルダ名として使われる
    /// </summary>
    public enum LocalizeLanguage
    {
        None,
        Japanese,
        English,
        French,
        German,
        Italian,
        Spanish,
        MexicanSpanish,
        BrazilianPortuguese,
        Korean,
        ChineseTraditional,
        ChineseSimplified,
        Polish,
        Russian,
        Thai,
    }
}
