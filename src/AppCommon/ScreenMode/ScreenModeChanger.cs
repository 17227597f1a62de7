/*
 * Toggles a PC build between full screen and a maximized window. ChangeScreenMode reads
 * Screen.fullScreen and picks a direction. The switches run as coroutines that wait one frame
 * after changing Unity's screen state before touching the cursor or the native window. The
 * maximize step goes through user32 calls, so it works only on Windows.
 */
using Seldalia.AppCommon.RuntimeDevice;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.AppCommon.ScreenMode
{
    public class ScreenModeChanger : MonoBehaviour
    {
        [SerializeField] private CanvasScaler targetCanvasScaler;

        /// <summary>
        /// 3 is the Win32 ShowWindow command that maximizes a window.
        /// </summary>
        public static readonly int MaximizeWindowCommandValue = 3;
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(global::System.IntPtr handleToWindow, int commandValue);

        [DllImport("user32.dll")]
        public static extern global::System.IntPtr GetActiveWindow();
        /// <summary>
        /// Logs on every read, so one ChangeScreenMode call that goes to window mode logs it three
        /// times.
        /// </summary>
        protected bool IsFullScreen
        {
            get
            {
                bool isFullScreen = Screen.fullScreen;
                Debug.LogFormat("フルスクリーンモード化:{0}", isFullScreen.ToString());
                return isFullScreen;
            }
        }

        public virtual void Init()
        {

        }
        /// <summary>
        /// 画面モードを変更する
        /// </summary>
        public void ChangeScreenMode()
        {
            // Does nothing unless the runtime device manager reports a PC.
            if (!Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC()) return;
            Debug.LogFormat("ScreenMode:{0}", IsFullScreen);
            if (IsFullScreen)
            {
                ChangeToWindowMode();
                return;
            }

            {
                StartCoroutine(ChangeToFullScreen());
            }
            return;
        }
        public void ChangeToWindowMode()
        {
            if (IsFullScreen)
            {
                StartCoroutine(ChangeToMaximizeWindow());
            }
            else
            {
                MaximizeWindow();
            }
        }

        public virtual IEnumerator ChangeToFullScreen()
        {
            // Full screen uses the canvas scaler's reference resolution; for example, 1920x1080
            // gives SetResolution(1920, 1080, true). The frame wait lets the change apply before
            // the cursor is hidden for gamepad users.
            Screen.SetResolution((int)targetCanvasScaler.referenceResolution.x, (int)targetCanvasScaler.referenceResolution.y, true);
            yield return null;
            if (UserInputManager.Instance.IsUsingGamepad)
            {
                Cursor.visible = false;
            }
            Debug.Log("フルスクリーンモード");
            Debug.LogFormat("Screen width:{0} height:{1}", Screen.width, Screen.height);
        }

        private IEnumerator ChangeToMaximizeWindow()
        {
            // Leaving full screen takes effect later in the frame, so the one-frame wait comes
            // before the cursor is shown and the window is maximized.
            Screen.fullScreen = false;
            yield return null;
            Cursor.visible = true;
            MaximizeWindow();
        }
        protected virtual void MaximizeWindow()
        {
            ShowWindow(GetActiveWindow(), ScreenModeChanger.MaximizeWindowCommandValue);
            Debug.Log("ウィンドウモード");
        }
    }
}
