/*
 * Binds the language screen's input-system actions to callbacks supplied in Init. Navigate feeds
 * the base class's d-pad handling, and the override below turns the d-pad value into cursor moves.
 * Submit clicks the current button, Cancel hides the screen, and any input shows the key guide.
 * LanguageSettingController passes the list viewer's move and click methods plus its own hide
 * routine here, so Init must run before input arrives.
 */
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Seldalia.AppCommon.LanguageSetting
{
    /// <summary>
    /// 言語設定画面の操作リストを管理するコンポーネント
    /// </summary>
    public class LanguageButtonListInputViewer : ABaseUserInputViewer
    {
        public override UserInputAction[] UserInputActionArray
        {
            get {
                // Builds a new array on every read; each entry pairs an action map and a handler
                // with the phase it fires on (Performed, Canceled or Started).
                return new UserInputAction[]
                {
                    new UserInputAction(UserInputActionMap.Navigate, PressDpad, ActionType.Performed),
                    new UserInputAction(UserInputActionMap.Navigate, (x => { ReleaseDpad(); }), ActionType.Canceled),
                    new UserInputAction(UserInputActionMap.Submit, ClickButton, ActionType.Started),
                    new UserInputAction(UserInputActionMap.Cancel, HideLanguageSetting, ActionType.Started),
                    new UserInputAction(UserInputActionMap.Any, ShowUserInputGuideListView, ActionType.Started)
                    };
            }
        }

        private Action SelectRightSideButtonAction { get; set; }

        private Action SelectLeftSideButtonAction { get; set; }

        private Action SelectDownSideButtonAction { get; set; }

        private Action SelectUpSideButtonAction { get; set; }

        private Action ClickButtonAction { get; set; }

        private Action HideLanguageSettingAction { get; set; }

        public override bool IsLongHoldInputProcess { get; } = true;

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        /// <param name="selectRightSideButtonAction">カーソルを移動するメソッドを取得</param>
        /// <param name="selectLeftSideButtonAction">カーソルを移動するメソッドを取得</param>
        /// <param name="selectDownSideButtonAction">カーソルを移動するメソッドを取得</param>
        /// <param name="selectUpSideButtonAction">カーソルを移動するメソッドを取得</param>
        /// <param name="clickButtonAction">ボタンを押すメソッドを取得</param>
        /// <param name="hideLanguageSettingAction">言語選択画面を非表示するメソッドを取得</param>
        public void Init(Action selectRightSideButtonAction,
            Action selectLeftSideButtonAction,
            Action selectDownSideButtonAction,
            Action selectUpSideButtonAction,
            Action clickButtonAction,
            Action hideLanguageSettingAction)
        {
            SelectRightSideButtonAction = selectRightSideButtonAction;
            SelectLeftSideButtonAction = selectLeftSideButtonAction;
            SelectDownSideButtonAction = selectDownSideButtonAction;
            SelectUpSideButtonAction = selectUpSideButtonAction;
            ClickButtonAction = clickButtonAction;
            HideLanguageSettingAction = hideLanguageSettingAction;
            // Set on every Init, after the callbacks are stored.
            KeyGuideViewModeType = KeyGuideViewMode.ShowSelf;
        }

        protected override void ApplyDpadInputValue()
        {
            // The only thing this screen does with the d-pad value is move the cursor.
            MoveCursor();
        }

        private void MoveCursor()
        {
            // Only the signs matter, and the axes are checked separately, so a diagonal such as
            // (-1, 1) moves left and then up in one call.
            var moveValue = CurrentInputDpadValue;
            
            if (moveValue.x < 0)
            {
                // In LanguageButtonListViewer, left and right jump a whole column of 7 entries,
                // while up and down step by one.
                SelectLeftSideButtonAction.Invoke();
            }
            else if (moveValue.x > 0)
            {
                SelectRightSideButtonAction.Invoke();
            }
            if (moveValue.y < 0)
            {
                SelectDownSideButtonAction.Invoke();
            }
            else if (moveValue.y > 0)
            {
                SelectUpSideButtonAction.Invoke();
            }
        }

        /// <summary>
        /// ボタンに設定された言語を選択するメソッドを実行するメソッド
        /// </summary>
        private void ClickButton(InputAction.CallbackContext context)
        {
            // Submit acts on whichever cell the cursor is on, the same path a mouse click takes.
            ClickButtonAction.Invoke();
        }

        /// <summary>
        /// 言語選択画面を非表示するメソッドを実行するメソッド
        /// </summary>
        private void HideLanguageSetting(InputAction.CallbackContext context)
        {
            HideLanguageSettingAction.Invoke();
        }

        private void ShowUserInputGuideListView(InputAction.CallbackContext context)
        {
            // Any input at all asks the shared UserInputManager to show the key guide.
            SingletonMonoBehaviour<UserInputManager>.Instance.ShowUserInputGuideView();
        }

    }
}
