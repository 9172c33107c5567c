/*
 * Lets keyboard or gamepad input move a cursor across the dialog's active buttons and press the
 * one under it. Init supplies a delegate that returns the current buttons. Active refreshes the
 * buttons through that delegate, picks a starting index and registers the Navigate and Submit
 * handlers with UserInputManager. Pointer hover shares the same index through SelectButton, and
 * cursorImage moves to the chosen button's local position after each change.
 */
using System;
using System.Linq;
using Seldalia.AppCommon.RuntimeDevice;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Seldalia.AppCommon.CommonDialog
{
    public class CommonDialogInputViewer : ABaseUserInputViewer
    {
        [SerializeField]
        private Image cursorImage;

        private int CurrentActiveButtonIndex { get; set; }

        private bool IsSelectable { get; set; }

        private Button[] SelectableButtons { get; set; }

        private Func<Button[]> GetSelectableButtonsAction{ get; set; }

        public void Init(Func<Button[]> getSelectableButtonsAction)
        {
            GetSelectableButtonsAction = getSelectableButtonsAction;
        }

        public override void Active()
        {
            // Buttons are refreshed before input is enabled, so the index refers to the dialog
            // that was just opened.
            UpdateActiveSelectableButtons();
            SingletonMonoBehaviour<UserInputManager>.Instance.EnableUserInputAction(this);
        }

        private void UpdateActiveSelectableButtons()
        {
            SelectableButtons = GetSelectableButtonsAction();

            // With no buttons, IsSelectable stays false, so the cursor does not move and Submit
            // does nothing.
            if (!SelectableButtons.Any())
            {
                IsSelectable = false;
                Debug.LogWarning("選択可能なButtonがありません。");
                return;
            }

            UpdateCurrentActiveButtonIndex();
            IsSelectable = true;
            MoveCursorUI();
        }

        private void UpdateCurrentActiveButtonIndex()
        {
            if (Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC())
            {
                // On PC the starting index is the button under the mouse; the test treats each
                // button's position as its top-left corner, spanning its width to the right and
                // its height downward. If no button matches, FirstOrDefault yields a default tuple
                // whose Item1 is 0, so the first button is chosen.
                CurrentActiveButtonIndex = SelectableButtons.Select((button, index) => (index, button)).FirstOrDefault(item =>
                {
                    var rect = item.button.transform as RectTransform;
                    return rect.position.x <= Input.mousePosition.x &&
                           Input.mousePosition.x <= rect.position.x + rect.rect.width &&
                           rect.position.y >= Input.mousePosition.y &&
                           Input.mousePosition.y >= rect.position.y - rect.rect.height;
                }).Item1;
            }
            else
            {
                CurrentActiveButtonIndex = 0;
            }
        }

        private void MoveCursorInHorizontal(InputAction.CallbackContext context)
        {
            var direction = context.ReadValue<Vector2>().x;
            var nextActiveButtonIndex = CurrentActiveButtonIndex;

            // Horizontal movement wraps around: with three buttons, left from index 0 gives -1 and
            // then 2, and right from 2 gives 3 and then 0. A zero x value returns without moving.
            if ( direction < 0)
            {
                nextActiveButtonIndex--;

                if (nextActiveButtonIndex < 0)
                {
                    nextActiveButtonIndex = SelectableButtons.Length - 1;
                }
            }
            else if(direction > 0)
            {
                nextActiveButtonIndex++;

                if (nextActiveButtonIndex >= SelectableButtons.Length)
                {
                    nextActiveButtonIndex = 0;
                }
            }
            else
            {
                return;
            }

            CurrentActiveButtonIndex = nextActiveButtonIndex;
            MoveCursorUI();
        }

        private void ClickSelectedButton(InputAction.CallbackContext context)
        {
            if (!IsSelectable)
            {
                return;
            }
            SelectableButtons[CurrentActiveButtonIndex].onClick.Invoke();
        }

        private void MoveCursorUI()
        {
            if (!IsSelectable)
            {
                return;
            }
            cursorImage.transform.localPosition = SelectableButtons[CurrentActiveButtonIndex].transform.localPosition;
        }

        public void SelectButton(int index)
        {
            if (CurrentActiveButtonIndex == index)
            {
                return;
            }

            CurrentActiveButtonIndex = index;
            MoveCursorUI();
        }

        /// <summary>
        /// A new array is built on each read; both handlers are registered with ActionType.Started.
        /// </summary>
        public override UserInputAction[] UserInputActionArray
            => new[]
                {
                    new UserInputAction(UserInputActionMap.Navigate, MoveCursorInHorizontal,ActionType.Started),
                    new UserInputAction(UserInputActionMap.Submit, ClickSelectedButton,ActionType.Started)
                };
    }
}
