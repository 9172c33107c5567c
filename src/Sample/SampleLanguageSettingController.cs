/*
 * A scene that sets up the language setting UI once it loads: it initialises the serialized
 * LanguageSettingController with a logging sprite callback and then shows it.
 */
using System.Threading.Tasks;
using Seldalia.AppCommon.LanguageSetting;
using Seldalia.AppCommon.SceneLoad;
using UnityEngine;

namespace Seldalia.AppCommon.Sample
{
    /// <summary>
    /// 言語設定UIコントローラーのサンプル
    /// </summary>
    public class SampleLanguageSettingController : ABaseScene
    {
        [SerializeField] private LanguageSettingController languageSettingController;
        
        public override string GetInputKeySceneName()
        {
            return "Top";
        }

        public async override Task PostImmediatelyLoadScene()
        {
            // Awaiting the base version first means Init runs only after the base class's
            // post-load work has completed.
            await base.PostImmediatelyLoadScene();
            Init();
        }

        private void Init()
        {
            languageSettingController.Init(setLocalizeLanguageTextSpriteAction: () => Debug.Log("ローカライズ言語のSpriteを設定する処理"));
            languageSettingController.ShowLanguageSetting();
        }
    }
}
