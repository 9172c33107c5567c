/*
 * Logs Navigate, Submit and Cancel presses, each tagged as the second sample. The
 * UserInputActionArray property builds a new array of four started-phase bindings on every read.
 * Navigate is bound twice: one handler reads only the vector's y and the other only its x, so a
 * diagonal such as (0.7, 0.7) logs both up and right.
 */
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Seldalia.AppCommon.Sample
{
    /// <summary>
    /// The second sample model, shaped like SampleUserInput1; its logs say "Sample2" so the two can be told apart.
    /// </summary>
    public class SampleUserInput2 : IUserInputActionModel
    {
        /// <summary>
        /// Navigate is bound twice, once for each axis; each handler looks at only one component of
        /// the same vector.
        /// </summary>
        public UserInputAction[] UserInputActionArray => new UserInputAction[]
        {
            new UserInputAction(UserInputActionMap.Navigate, MoveToVertical, ActionType.Started),
            new UserInputAction(UserInputActionMap.Navigate, MoveToHorizontal, ActionType.Started),
            new UserInputAction(UserInputActionMap.Submit, PressedSubmit, ActionType.Started),
            new UserInputAction(UserInputActionMap.Cancel, PressedCancel, ActionType.Started),
        };

        /// <summary>
        /// Without a setter this stays false unless a subclass overrides it.
        /// </summary>
        public virtual bool IsLongHoldInputProcess { get; }
        public bool IsEnableLongHoldInput { get; set; }
        public virtual string GetKeyGuideImagePath() => "KeyGuide";
        public KeyGuideViewMode KeyGuideViewModeType { get; set; } = KeyGuideViewMode.ShowSelf;

        private void MoveToVertical(InputAction.CallbackContext context)
        {
            // A y of exactly zero, as in a purely sideways press, logs nothing here.
            if (context.ReadValue<Vector2>().y > 0f)
            {
                Debug.LogFormat("Sample2:上入力");
            }
            else if (context.ReadValue<Vector2>().y < 0f)
            {
                Debug.LogFormat("Sample2:下入力");
            }
        }

        private void MoveToHorizontal(InputAction.CallbackContext context)
        {
            // Negative x means left, so (-1, 0) logs only the left line, while the vertical
            // handler sees y = 0 and stays silent.
            if (context.ReadValue<Vector2>().x < 0f)
            {
                Debug.LogFormat("Sample2:左入力");
            }
            else if (context.ReadValue<Vector2>().x > 0f)
            {
                Debug.LogFormat("Sample2:右入力");
            }
        }

        /// <summary>
        /// The context is not read, so every started press logs once.
        /// </summary>
        private void PressedSubmit(InputAction.CallbackContext context)
        {
            Debug.LogFormat("Sample2:決定入力");
        }

        private void PressedCancel(InputAction.CallbackContext context)
        {
            Debug.LogFormat("Sample2:キャンセル入力");
        }
    }
}
