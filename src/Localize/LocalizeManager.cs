/*
 * Sets the game language, either from the platform's system setting or from an explicit choice.
 * Either way the value is written into UserDataManager, and user data is saved immediately.
 */
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserData;
using UnityEngine;

namespace Seldalia.AppCommon.Localize
{
    /// <summary>
    /// ローカライズに関するロジックを制御するマネージャー
    /// </summary>
    public class LocalizeManager : Singleton<LocalizeManager>
    {
        private ILocalizeLanguase TargetLocalizeLanguase { get; set; }

        /// <summary>
        /// システムのローカライズ言語に合わせて、ローカライズ言語を設定するメソッド
        /// </summary>
        public void SetLocalizeLanguageFromSystemSettingLanguage()
        {
            // On PS4 the backend always reports English; other platforms follow the device
            // language.
            if (Application.platform == RuntimePlatform.PS4)
            {
                TargetLocalizeLanguase = new PS4LocalizeLanguase();
            }
            else
            {
                TargetLocalizeLanguase = new DefaultLocalizeLanguase();
            }

            // The backend is created again on each call, and its answer goes through the same save
            // path as a manual choice.
            SetLocalizeLanguage(TargetLocalizeLanguase.GetLocalizeLanguaseInSystemLanguase());
        }
        
        /// <summary>
        /// ローカライズ言語を変更するメソッド
        /// </summary>
        /// <param name="targetLocalizeLanguage">切り替えたいローカライズ言語</param>
        public void SetLocalizeLanguage(LocalizeLanguage targetLocalizeLanguage)
        {
            // Every change is saved right away, which LanguageButtonListViewer relies on when it
            // compares with the stored language.
            UserDataManager.Instance.SelectedLocalizeLanguage = targetLocalizeLanguage;
            Debug.LogFormat("設定したいローカライズ言語：{0}", targetLocalizeLanguage.ToString());
            // Reads the value back from UserDataManager after assigning it.
            Debug.LogFormat("設定されたローカライズ言語：{0}", UserDataManager.Instance.SelectedLocalizeLanguage.ToString());
            UserDataManager.Instance.SaveUserData();
        }
    }
}
