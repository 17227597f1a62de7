/*
 * Times the splash screen. Init starts one timer that turns user input on and another that ends
 * the splash by itself. Ending it, by timeout or by input through DeactivateSplashScreen, turns
 * input off, stops any pending timeout and calls the scene-load action.
 */
using Seldalia.AppCommon.UserInput;
using System;
using System.Collections;
using UnityEngine;

namespace Seldalia.AppCommon.SplashScreen
{
    public class SplashScreenDisplayViewer : MonoBehaviour
    {
        private Action LoadSceneAction { get; set; }
        private Action ActiveSplashScreenInputAction { get; set; }
        private Action InactiveSplashScreenInputAction { get; set; }
        private Coroutine WaitDeactivateSplashScreenCoroutine { get; set; }

        /// <summary>
        /// All three actions are stored and later invoked without null checks, so each must be
        /// given.
        /// </summary>
        public void Init(
            float acceptUserInputWaitSeconds,
            float deactivateSplashScreenWaitSeconds,
            Action loadSceneAction,
            Action activeSplashScreenInputAction,
            Action inactiveSplashScreenInputAction
            )
        {
            LoadSceneAction = loadSceneAction;
            ActiveSplashScreenInputAction = activeSplashScreenInputAction;
            InactiveSplashScreenInputAction = inactiveSplashScreenInputAction;
            StartCoroutine(WaitAcceptUserInput(acceptUserInputWaitSeconds));
            // Only the timeout coroutine's handle is kept, so DeactivateSplashScreen can stop it
            // when input ends the splash first.
            WaitDeactivateSplashScreenCoroutine = StartCoroutine(WaitDeactivateSplashScreen(deactivateSplashScreenWaitSeconds));
        }
        private IEnumerator WaitAcceptUserInput(float acceptUserInputWaitSeconds)
        {
            yield return new WaitForSeconds(acceptUserInputWaitSeconds);
            AcceptUserInput();
        }
        private IEnumerator WaitDeactivateSplashScreen(float deactivateSplashScreenWaitSeconds)
        {
            yield return new WaitForSeconds(deactivateSplashScreenWaitSeconds);
            DeactivateSplashScreen();
            WaitDeactivateSplashScreenCoroutine = null;
        }
        private void AcceptUserInput()
        {
            ActiveSplashScreenInputAction();
        }
        public void DeactivateSplashScreen()
        {
            InactiveSplashScreenInputAction();
            // Example: with accept wait 1 and deactivate wait 5, a key pressed at 2 s ends the
            // splash here and the 5 s timeout is stopped.
            if (WaitDeactivateSplashScreenCoroutine != null)
            {
                StopCoroutine(WaitDeactivateSplashScreenCoroutine);
                WaitDeactivateSplashScreenCoroutine = null;
            }
            LoadSceneAction();
        }
    }
}
