/*
 * An input model that registers ten actions and logs each one with a PS prefix. Submit and Cancel
 * instead open a common dialog, of type PS4NotCapacity and Exporting respectively, whose single
 * callback does the logging. Navigate is registered twice, once for the vertical handler and once
 * for the horizontal one, and both read the same Vector2 value.
 */
using Seldalia.AppCommon.CommonDialog;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace Seldalia.AppCommon.Sample
{
    public class SamplePSConrollerInput : IUserInputActionModel
    {
        /// <summary>
        /// The property is expression-bodied, so every read returns a new array with new
        /// UserInputAction objects.
        /// </summary>
        public UserInputAction[] UserInputActionArray => new UserInputAction[]
        {
            new UserInputAction(UserInputActionMap.Navigate, MoveToVertical, ActionType.Started),
            new UserInputAction(UserInputActionMap.Navigate, MoveToHorizontal, ActionType.Started),
            new UserInputAction(UserInputActionMap.Submit, PressedSubmit, ActionType.Started),
            new UserInputAction(UserInputActionMap.Cancel, PressedCancel, ActionType.Started),
            new UserInputAction(UserInputActionMap.Next, PressedNext, ActionType.Started),
            new UserInputAction(UserInputActionMap.Previous, PressedPrevious, ActionType.Started),
            new UserInputAction(UserInputActionMap.Mute, PressedMute, ActionType.Started),
            new UserInputAction(UserInputActionMap.KeyGuide, PressedKeyGuide, ActionType.Started),
            new UserInputAction(UserInputActionMap.Export, PressedExport, ActionType.Started),
            new UserInputAction(UserInputActionMap.Any, PressedAny, ActionType.Started),
        };

        /// <summary>
        /// With no setter or initializer, this always returns false unless a subclass overrides it.
        /// </summary>
        public virtual bool IsLongHoldInputProcess { get; }
        public bool IsEnableLongHoldInput { get; set; }
        public virtual string GetKeyGuideImagePath() => "KeyGuide";
        public KeyGuideViewMode KeyGuideViewModeType { get; set; } = KeyGuideViewMode.ShowSelf;

        /// <summary>
        /// Uses only the y component: positive logs up, negative logs down, and exactly 0 logs
        /// nothing. If both Navigate handlers are invoked for a diagonal such as (-1, 1), this logs
        /// up while MoveToHorizontal logs left.
        /// </summary>
        private void MoveToVertical(InputAction.CallbackContext context)
        {
            if (context.ReadValue<Vector2>().y > 0f)
            {
                Debug.LogFormat("PS:上入力");
            }
            else if (context.ReadValue<Vector2>().y < 0f)
            {
                Debug.LogFormat("PS:下入力");
            }
        }

        /// <summary>
        /// Uses only the x component, with negative as left and positive as right; a purely
        /// vertical value such as (0, 1) logs nothing here.
        /// </summary>
        private void MoveToHorizontal(InputAction.CallbackContext context)
        {
            if (context.ReadValue<Vector2>().x < 0f)
            {
                Debug.LogFormat("PS:左入力");
            }
            else if (context.ReadValue<Vector2>().x > 0f)
            {
                Debug.LogFormat("PS:右入力");
            }
        }

        /// <summary>
        /// Nothing is logged directly; the message appears only when the dialog runs its callback.
        /// </summary>
        private void PressedSubmit(InputAction.CallbackContext context)
        {
            //Action設定(決定ボタン押された時の処理)
            var postClickActions = new UnityAction[]
            {
                () =>
                {
                    Debug.Log("PS:決定入力");
                }
            };
            var commonDialogModal = new CommonDialogModel(postClickActions);
            SingletonMonoBehaviour<CommonDialogManager>.Instance.Open(CommonDialogType.PS4NotCapacity, commonDialogModal);
        }

        /// <summary>
        /// As in PressedSubmit, the log is deferred to the callback of the Exporting dialog.
        /// </summary>
        private void PressedCancel(InputAction.CallbackContext context)
        {
            //Action設定(キャンセルボタン押された時の処理)
            var postClickActions = new UnityAction[]
            {
                () =>
                {
                    Debug.Log("PS:キャンセル入力");
                }
            };
            var commonDialogModal = new CommonDialogModel(postClickActions);
            SingletonMonoBehaviour<CommonDialogManager>.Instance.Open(CommonDialogType.Exporting, commonDialogModal);
        }

        private void PressedNext(InputAction.CallbackContext context)
        {
            Debug.LogFormat("PS:Next入力");
        }

        private void PressedPrevious(InputAction.CallbackContext context)
        {
            Debug.LogFormat("PS:Previous入力");
        }

        private void PressedMute(InputAction.CallbackContext context)
        {
            Debug.LogFormat("PS:Mute入力");
        }

        private void PressedKeyGuide(InputAction.CallbackContext context)
        {
            Debug.LogFormat("PS:KeyGuide入力");
        }

        private void PressedExport(InputAction.CallbackContext context)
        {
            Debug.LogFormat("PS:Export入力");
        }

        /// <summary>
        /// Receives the Any action, which is registered after every specific entry in the array.
        /// </summary>
        private void PressedAny(InputAction.CallbackContext context)
        {
            Debug.LogFormat("PS:Any入力");
        }
    }
}
