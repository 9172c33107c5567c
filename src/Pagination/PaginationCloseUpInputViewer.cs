/*
 * Maps input to the close-up screen. A scroll action that is performed stores its vector, and a
 * cancelled one clears it. Update forwards the stored vector to the scroll callback every frame.
 * Submit and Cancel both close the close-up. Init must supply both callbacks before any input
 * arrives, because they are called without a null check.
 */
using Seldalia.AppCommon.UserInput;
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Seldalia.AppCommon.Pagination
{
    /// <summary>
    /// ズームインした画像での入力を管理するクラス
    /// </summary>
    public class PaginationCloseUpInputViewer : ABaseUserInputViewer
    {
        /// <summary>
        /// 入力動作をセットするアクション
        /// </summary>
        public override UserInputAction[] UserInputActionArray => new UserInputAction[]
        {
            new UserInputAction(UserInputActionMap.ScrollCloseUp,ScrollCloseUpImage,ActionType.Performed),
            new UserInputAction(UserInputActionMap.ScrollCloseUp,ScrollEndCloseUpImage,ActionType.Canceled),
            new UserInputAction(UserInputActionMap.Submit,HideCloseUpImage,ActionType.Started),
            new UserInputAction(UserInputActionMap.Cancel,HideCloseUpImage,ActionType.Started)
        };

        /// <summary>
        /// ズームインをやめて元の画像に戻るUIを管理するクラスのアクション
        /// </summary>
        private Action HideCloseUpAction { get; set; }

        /// <summary>
        /// ズームインをする位置を更新するUIを管理するクラスのアクション
        /// </summary>
        private Action<Vector2> ScrollCloseUpAction { get; set; }

        /// <summary>
        /// This is the last stick or scroll vector. It persists between the performed and cancelled
        /// events, so holding input keeps scrolling even though events fire only on change.
        /// </summary>
        private Vector2 MoveValue { get; set; } = Vector2.zero;

        /// <summary>
        /// 初期化時の処理
        /// </summary>
        /// <param name="hideCloseUpAction">
        /// ズームインをやめて元の画像に戻るUIを管理するクラスのアクション
        /// </param>
        /// <param name="scrollCloseUpAction">
        /// ズームインをする位置を更新するUIを管理するクラスのアクション
        /// </param>
        public void Init(Action hideCloseUpAction, Action<Vector2> scrollCloseUpAction)
        {
            HideCloseUpAction = hideCloseUpAction;
            ScrollCloseUpAction = scrollCloseUpAction;
            // The key guide is turned off for this screen.
            KeyGuideViewModeType = KeyGuideViewMode.NotShow;
        }

        /// <summary>
        /// ズームインしている画像のスクロールをする処理
        /// </summary>
        /// <param name="context">入力時の挙動に関する情報</param>
        private void ScrollCloseUpImage(InputAction.CallbackContext context)
        {
            // Each performed event overwrites the vector, so only the latest direction and
            // strength are used.
            MoveValue = context.ReadValue<Vector2>();
            Debug.LogFormat("入力値：X:{0} Y:{1}", MoveValue.x, MoveValue.y);
        }

        /// <summary>
        /// ズームインしている画像のスクロールを止める処理
        /// </summary>
        /// <param name="context">入力時の挙動に関する情報</param>
        private void ScrollEndCloseUpImage(InputAction.CallbackContext context)
        {
            // Cancel marks the end of input, and zeroing the vector stops the scrolling in Update.
            MoveValue = Vector2.zero;
        }

        private void Update()
        {
            // Frames with no input skip the callback, so the close-up content is not moved.
            if (MoveValue == Vector2.zero)
            {
                return;
            }

            // This is called once per frame with the raw vector; the receiving method scales it by
            // the frame time.
            ScrollCloseUpAction(MoveValue);
        }

        /// <summary>
        /// ズームインをやめて元の画像に戻る処理
        /// </summary>
        /// <param name="context">入力時の挙動に関する情報</param>
        private void HideCloseUpImage(InputAction.CallbackContext context)
        {
            // Submit and Cancel both end up here, so either one closes the image.
            HideCloseUpAction();
        }
    }
}
