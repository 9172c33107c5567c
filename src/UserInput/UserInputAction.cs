/*
 * Binds one handler to an action name and phase; UserInputManager calls it when both match, or,
 * for Any, on every Started input.
 */
using System;
using UnityEngine.InputSystem;

namespace Seldalia.AppCommon.UserInput
{
    /// <summary>
    /// アクション名とフェーズに対応する入力処理
    /// </summary>
    public class UserInputAction
    {
        public UserInputActionMap ActionMap { get; private set; }

        public Action<InputAction.CallbackContext> Action { get; private set; }

        public ActionType ActionType { get; private set; }

        /// <summary>
        /// Properties have private setters, so an instance never changes after this.
        /// </summary>
        public UserInputAction(UserInputActionMap actionMap, Action<InputAction.CallbackContext> action, ActionType actionType)
        {
            ActionMap = actionMap;
            Action = action;
            ActionType = actionType;
        }
    }
}
