/*
 * Forbids screenshots on PS4 through the PS4AppCommon native plugin: Init, RestrictSystem and
 * Terminate each make one native call and log the integer it returns, which nothing checks.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Seldalia.AppCommon.SystemRestrict
{
    public class PS4ScreenShotRestrict : ABaseSystemRestrict
    {
        [DllImport("PS4AppCommon")]
        private static extern int InitializeScreenShot();

        [DllImport("PS4AppCommon")]
        private static extern int ForbitScreenShot();

        [DllImport("PS4AppCommon")]
        private static extern int TerminateScreenShot();

        public override void Init()
        {
            int resultInit = InitializeScreenShot();
            Debug.LogFormat("ライブラリ（ScreenShot）の初期化結果：{0}", resultInit);
        }

        public override void RestrictSystem()
        {
            int resultRestrict = ForbitScreenShot();
            Debug.LogFormat("スクリーンショットを禁止した結果：{0}", resultRestrict);
        }

        public override void Terminate()
        {
            int resultTerminate = TerminateScreenShot();
            Debug.LogFormat("ライブラリ（ScreenShot）の終了結果：{0}", resultTerminate);
        }

        /// <summary>
        /// True makes the manager call Terminate in Start immediately after RestrictSystem, so this
        /// library does not stay initialized after setup.
        /// </summary>
        public override bool IsTerminatePostRestrict() { return true; }
    }
}
