/*
 * Keeps the user's chosen language in one UserLocalStorageData object and moves it to and from
 * local storage through LocalStorageManager. LoadUserData replaces that object with the stored
 * one, so any value set before loading is lost.
 */
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.LocalStorage;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.UserData
{
    /// <summary>
    /// ユーザーデータ（選択したローカライズ言語）を管理するマネージャー
    /// </summary>
    public class UserDataManager : Singleton<UserDataManager>
    {
        private UserLocalStorageData TargetUserData { get; set; } = new UserLocalStorageData();

        public LocalizeLanguage SelectedLocalizeLanguage
        {
            get => TargetUserData.SelectedLocalizeLanguage;
            // Changes memory only; SaveUserData must run for the choice to persist.
            set => TargetUserData.SelectedLocalizeLanguage = value;
        }

        /// <summary>
        /// ユーザーデータを端末に保存する
        /// </summary>
        public void SaveUserData()
        {
            Singleton<LocalStorageManager>.Instance.SaveData(TargetUserData);
        }

        /// <summary>
        /// ユーザーデータを端末から読み込む
        /// 言語が未設定の場合は、システムの言語を設定して保存する
        /// </summary>
        public void LoadUserData()
        {
            TargetUserData = Singleton<LocalStorageManager>.Instance.LoadData<UserLocalStorageData>();

            if (SelectedLocalizeLanguage == LocalizeLanguage.None)
            {
                // Reached when the loaded value is None, as a fresh object has; this method itself
                // saves nothing.
                Singleton<LocalizeManager>.Instance.SetLocalizeLanguageFromSystemSettingLanguage();
            }
        }
    }
}
