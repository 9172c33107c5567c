/*
 * Serializable record of the chosen language, the data UserDataManager stores and reloads.
 */
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.LocalStorage;
using UnityEngine;

namespace Seldalia.AppCommon.UserData
{
    /// <summary>
    /// 端末に保存するユーザーデータ
    /// </summary>
    [global::System.Serializable]
    public class UserLocalStorageData : ALocalStorageData
    {
        /// <summary>
        /// Starts as None, the value LoadUserData treats as not yet chosen.
        /// </summary>
        [SerializeField] private LocalizeLanguage selectedLocalizeLanguage = LocalizeLanguage.None;

        public LocalizeLanguage SelectedLocalizeLanguage
        {
            get => selectedLocalizeLanguage;
            set => selectedLocalizeLanguage = value;
        }
    }
}
