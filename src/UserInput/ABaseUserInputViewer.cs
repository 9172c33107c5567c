/*
 * Base for screen input components that act as IUserInputActionModel for UserInputManager. Active
 * moves the component to the top of the manager's stack. Inactive releases the direction and then
 * removes the component. PressDpad stores the direction and applies it once. For models that opt
 * in, a coroutine then repeats it while the button is held, and ReleaseDpad stops the repeat.
 */
using System.Collections;
using Seldalia.AppCommon.SceneLoad;
using Seldalia.AppCommon.System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Seldalia.AppCommon.UserInput
{
    /// <summary>
    /// 画面ごとの入力を受け取るコンポーネントのベース
    /// 長押しされた方向入力は、一定時間後に一定間隔で繰り返す
    /// </summary>
    public abstract class ABaseUserInputViewer : MonoBehaviour, IUserInputActionModel
    {
        /// <summary>
        /// 長押しとみなすまでの時間
        /// </summary>
        [SerializeField]
        private float longHoldDelay = 0.5f;

        /// <summary>
        /// 長押し中に入力を繰り返す間隔
        /// </summary>
        [SerializeField]
        private float longHoldInterval = 0.1f;

        public abstract UserInputAction[] UserInputActionArray { get; }

        public virtual bool IsLongHoldInputProcess { get; } = false;

        public bool IsEnableLongHoldInput { get; set; }

        public KeyGuideViewMode KeyGuideViewModeType { get; set; }

        /// <summary>
        /// 現在のシーンの入力キー名（"Artwork"、"Top"など）
        /// </summary>
        protected string CommonKeyGuideImagePath => SingletonMonoBehaviour<SceneLoadManager>.Instance.GetInputKeyPrefix();

        /// <summary>
        /// 押されている方向入力の値
        /// </summary>
        protected Vector2 CurrentInputDpadValue { get; private set; }

        private Coroutine LongHoldCoroutine { get; set; }

        public virtual string GetKeyGuideImagePath()
        {
            return CommonKeyGuideImagePath;
        }

        public virtual void Active()
        {
            SingletonMonoBehaviour<UserInputManager>.Instance.EnableUserInputAction(this);
        }

        public virtual void Inactive()
        {
            // Released first so the repeat coroutine stops and the direction is zero before the
            // component leaves the stack.
            ReleaseDpad();
            SingletonMonoBehaviour<UserInputManager>.Instance.DisableUserInputAction(this);
        }

        /// <summary>
        /// 方向入力を一度反映し、長押しの処理をするモデルでは繰り返しを始める
        /// </summary>
        public void PressDpad(InputAction.CallbackContext context)
        {
            CurrentInputDpadValue = context.ReadValue<Vector2>();
            ApplyDpadInputValue();

            // A new press cancels any running repeat, so the delay restarts from this press.
            StopLongHold();
            if (IsLongHoldInputProcess)
            {
                LongHoldCoroutine = StartCoroutine(RepeatDpadInput());
            }
        }

        public void ReleaseDpad()
        {
            CurrentInputDpadValue = Vector2.zero;
            StopLongHold();
        }

        /// <summary>
        /// Empty by default; subclasses override it to act on CurrentInputDpadValue, called once
        /// per press and once per repeat.
        /// </summary>
        protected virtual void ApplyDpadInputValue()
        {
        }

        private IEnumerator RepeatDpadInput()
        {
            // With the defaults, a press held 0.75 s applies at about 0, 0.5, 0.6 and 0.7 s: four
            // calls.
            yield return new WaitForSeconds(longHoldDelay);
            IsEnableLongHoldInput = true;

            while (true)
            {
                ApplyDpadInputValue();
                yield return new WaitForSeconds(longHoldInterval);
            }
        }

        private void StopLongHold()
        {
            if (LongHoldCoroutine != null)
            {
                StopCoroutine(LongHoldCoroutine);
                LongHoldCoroutine = null;
            }

            // Cleared on every stop, including a release before the delay ends.
            IsEnableLongHoldInput = false;
        }
    }
}
