/*
 * Forwards dialog input to two callbacks set by Init: Navigate passes the direction and Submit
 * presses the selected button. Init must run before any input arrives, because both callbacks are
 * invoked directly.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using Seldalia.AppCommon.UserInput;

namespace Seldalia.AppCommon.CommonDialog
{
    /// <summary>
    /// ダイアログを開いている間の入力：Navigateでボタンを移動し、Submitで選択中のボタンを押す
    /// </summary>
    public class CommonDialogInputViewer : ABaseUserInputViewer
    {
        /// <summary>
        /// Builds a new array on each read. Navigate is bound for the Started action type, and
        /// Submit likewise.
        /// </summary>
        public override UserInputAction[] UserInputActionArray
        {
            get
            {
                return new UserInputAction[]
                {
                    new UserInputAction(UserInputActionMap.Navigate, Navigate, Navigate, ActionType.Started),
                    new UserInputAction(UserInputActionMap.Submit, Submit, ActionType.Started),
                };
            }
        }

        private Action<Vector2> NavigateAction { get; set; }
        private Action SubmitAction { get; set; }

        public void Init(Action<Vector2> navigateAction, Action submitAction)
        {
            NavigateAction = navigateAction;
            SubmitAction = submitAction;
        }

        private void Navigate(InputAction.CallbackContext context)
        {
            // Reads the direction as a Vector2 and hands it to the callback given to Init.
            Navigate(context.ReadValue<Vector2>());
        }

        private void Navigate(Vector2 inputValue)
        {
            NavigateAction(inputValue);
        }

        private void Submit(InputAction.CallbackContext context)
        {
            SubmitAction();
        }
    }
}
