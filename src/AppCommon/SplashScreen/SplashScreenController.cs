/*
 * Wires the splash screen's two parts together. The input viewer's trigger calls the display
 * viewer's DeactivateSplashScreen, and the display viewer switches the input viewer on and off
 * through the actions passed to it. Both timings and the scene load come from the caller.
 */
using System;
using UnityEngine;

namespace Seldalia.AppCommon.SplashScreen
{
    public class SplashScreenController : MonoBehaviour
    {
        [SerializeField] private SplashScreenInputViewer splashScreenInputViewer;
        [SerializeField] private SplashScreenDisplayViewer splashScreenDisplayViwer;
        public void Init(float acceptUserInputWaitSeconds, float deactivateSplashScreenWaitSeconds, Action loadSceneAction)
        {
            splashScreenInputViewer.Init(() => splashScreenDisplayViwer.DeactivateSplashScreen());
            splashScreenDisplayViwer.Init(
                acceptUserInputWaitSeconds,
                deactivateSplashScreenWaitSeconds,
                loadSceneAction,
                activeSplashScreenInputAction: () => splashScreenInputViewer.Active(),
                inactiveSplashScreenInputAction: () => splashScreenInputViewer.Inactive()
                );
        }
    }
}
