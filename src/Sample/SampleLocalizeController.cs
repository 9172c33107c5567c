/*
 * A singleton sample that loads user data in Init and sets the inspector-chosen language when Tab
 * is pressed. F5 reloads the active scene. Every frame, it writes UserDataManager's selected
 * language into a Text if one is assigned.
 */
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Seldalia.AppCommon.Sample
{
    /// <summary>
    /// ローカライズのサンプルコントローラー
    /// </summary>
    public class SampleLocalizeController : SingletonMonoBehaviour<SampleLocalizeController>
    {
        [SerializeField] private LocalizeLanguage targetLocalizeLanguege;
        [SerializeField] private Text localizeText;
        
        protected override void Init()
        {
            Debug.Log("ローカライズ言語を設定する");
            Singleton<UserDataManager>.Instance.LoadUserData();
        }
        
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                Debug.LogFormat("設定するローカライズ言語：{0}", targetLocalizeLanguege.ToString());
                Singleton<LocalizeManager>.Instance.SetLocalizeLanguage(targetLocalizeLanguege);
            }

            if (Input.GetKeyDown(KeyCode.F5))
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
            
            // The Text is optional; without this check, an unassigned field would throw on every
            // frame.
            if (localizeText != null)
            {
                localizeText.text = Singleton<UserDataManager>.Instance.SelectedLocalizeLanguage.ToString();
            }
        }
    }
}
