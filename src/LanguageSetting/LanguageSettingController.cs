/*
 * Runs the language settings screen. Init connects the list and input viewers to each other and to
 * this controller's hide routine, starts the screen transparent and click-through, and hands the
 * fade times to UserInputManager. Showing activates input and fades in. Hiding runs the
 * text-sprite callback, deactivates input, turns the key guide off while fading out, and turns it
 * back on once the fade ends.
 */
using Seldalia.AppCommon.Fade;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserData;
using Seldalia.AppCommon.UserInput;
using System;
using System.Collections;
using UnityEngine;

namespace Seldalia.AppCommon.LanguageSetting
{
    /// <summary>
    /// 言語設定画面（入力による詳細表示、非表示を含む）を制御するコンポーネント
    /// </summary>
    public class LanguageSettingController : MonoBehaviour
    {
        [SerializeField]
        private LanguageButtonListInputViewer languageButtonListInputViewer;

        [SerializeField]
        private LanguageButtonListViewer languageButtonListViewer;
        
        /// <summary>
        /// Seconds, used both for the fade here and for UserInputManager.
        /// </summary>
        [SerializeField]
        private float fadeInTime = 0.5f;

        [SerializeField]
        private float fadeOutTime = 0.5f;

        [SerializeField]
        private UIFadeController targetUIFadeController;

        /// <summary>
        /// Unity does not serialize delegates, so this value comes only from Init.
        /// </summary>
        [field: SerializeField]
        private Action SetLocalizeLanguageTextSpriteAction { get; set; } = null;

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        /// <param name="setLocalizeLanguageTextSpriteAction">テキストの設定方法を変更するメソッドを取得</param>
        public void Init(
            Action setLocalizeLanguageTextSpriteAction)
        {
            SetLocalizeLanguageTextSpriteAction = setLocalizeLanguageTextSpriteAction;
            // Directions and click go to the list viewer; hiding comes back to this controller.
            languageButtonListInputViewer.Init(
                languageButtonListViewer.SelectRightSideButton,
                languageButtonListViewer.SelectLeftSideButton,
                languageButtonListViewer.SelectDownSideButton,
                languageButtonListViewer.SelectUpSideButton,
                languageButtonListViewer.ClickButtonAction,
                HideLanguageSetting);
            
            languageButtonListViewer.Init(HideLanguageSetting);

            // Transparent and not blocking pointer input until ShowLanguageSetting runs.
            targetUIFadeController.SetUIAlpha(0);
            targetUIFadeController.SetBlocksRaycasts(false);
            
            SingletonMonoBehaviour<UserInputManager>.Instance.SetFadeInTime(fadeInTime);
            SingletonMonoBehaviour<UserInputManager>.Instance.SetFadeOutTime(fadeOutTime);
        }

        /// <summary>
        /// 言語選択画面を表示
        /// </summary>
        public void ShowLanguageSetting()
        {
            languageButtonListInputViewer.Active();
            // Raycast blocking turns on before the fade starts, so the panel catches pointer input
            // while it appears.
            targetUIFadeController.SetBlocksRaycasts(true);
            StartCoroutine(targetUIFadeController.FadeIn(fadeInTime));
        }

        /// <summary>
        /// 言語選択画面を非表示
        /// </summary>
        private void HideLanguageSetting()
        {
            // The list viewer, the close button and Cancel input all end up here.
            StartCoroutine(HideLanguageSettingCoroutine());
        }

        /// <summary>
        /// 言語選択画面を非表示にする動作を担うコルーチン
        /// </summary>
        private IEnumerator HideLanguageSettingCoroutine()
        {
            // Runs the callback from Init, if one was given, before the panel fades out.
            SetLocalizeLanguageTextSpriteAction?.Invoke();
            languageButtonListInputViewer.Inactive();
            
            // 入力キーガイド表示をオフにする
            SingletonMonoBehaviour<UserInputManager>.Instance.DisableInputViewer();
            // Raycasts turn off before the fade, so pointer input reaches what is behind the panel
            // while it fades out.
            targetUIFadeController.SetBlocksRaycasts(false);
            // Waits for the whole fade-out, so the key guide is re-enabled only after the panel is
            // transparent.
            yield return StartCoroutine(targetUIFadeController.FadeOut(fadeOutTime));
            
            // 入力キーガイド表示をオンにする
            SingletonMonoBehaviour<UserInputManager>.Instance.EnableInputViewer();
        }
    }
}
