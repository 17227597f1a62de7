/*
 * Forbids video recording on PS4 through the PS4AppCommon native plugin, with one native call per
 * lifecycle step; each integer result goes only to the log and never changes the flow.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Seldalia.AppCommon.SystemRestrict
{
    public class PS4VideoRecodingRestrict : ABaseSystemRestrict
    {
        [DllImport("PS4AppCommon")]
        private static extern int InitializeVideoRecording();

        [DllImport("PS4AppCommon")]
        private static extern int ForbitVideoRecording();

        [DllImport("PS4AppCommon")]
        private static extern int TerminateVideoRecording();

        public override void Init()
        {
            int resultInit = InitializeVideoRecording();
            Debug.LogFormat("ライブラリ（VideoRecording）の初期化結果：{0}", resultInit);
        }

        public override void RestrictSystem()
        {
            int resultRestricted = ForbitVideoRecording();
            Debug.LogFormat("録画機能を禁止した結果：{0}", resultRestricted);
        }

        public override void Terminate()
        {
            int resultTerminate = TerminateVideoRecording();
            Debug.LogFormat("ライブラリ（VideoRecording）の終了結果：{0}", resultTerminate);
        }

        /// <summary>
        /// True makes the manager close this library during Start, right after recording has been
        /// forbidden, instead of leaving it initialized.
        /// </summary>
        public override bool IsTerminatePostRestrict() { return true; }
    }
}
