/*
 * Input viewer for the splash screen. The start of any input, or of a mouse update, calls the
 * action given to Init, which ends the splash.
 */
using Seldalia.AppCommon.UserInput;
using System;
using UnityEngine.InputSystem;

namespace Seldalia.AppCommon.SplashScreen
{
    public class SplashScreenInputViewer : ABaseUserInputViewer
    {
        public override UserInputAction[] UserInputActionArray
        {
            get
            {
                // A new array is built on every read, and both entries share one handler.
                return new UserInputAction[]
                {
                    new (UserInputActionMap.Any,InputDeactivateSplashScreen,ActionType.Started),
                    new (UserInputActionMap.MouseUpdate,InputDeactivateSplashScreen,ActionType.Started)
                };
            }
        }

        private Action DeactivateSplashScreenAction { get; set; }

        public void Init(Action deactivateSplashScreenAction)
        {
            DeactivateSplashScreenAction = deactivateSplashScreenAction;
        }

        private void InputDeactivateSplashScreen(InputAction.CallbackContext context)
        {
            DeactivateSplashScreenAction();
        }
    }
}
