/*
 * Forbids SharePlay on PS4 using three entry points of the PS4AppCommon native plugin; each
 * override makes one native call and logs the returned integer, which no code branches on.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Seldalia.AppCommon.SystemRestrict
{
    public class PS4SharePlayRestrict : ABaseSystemRestrict
    {
        [DllImport("PS4AppCommon")]
        private static extern int InitializeSharePlay();

        [DllImport("PS4AppCommon")]
        private static extern int ForbitSharePlay();

        [DllImport("PS4AppCommon")]
        private static extern int TerminateSharePlay();

        public override void Init()
        {
            int resultInit = InitializeSharePlay();
            Debug.LogFormat("ライブラリ（SharePlay）の初期化結果：{0}", resultInit);
        }

        public override void RestrictSystem()
        {
            int resultRestrict = ForbitSharePlay();
            Debug.LogFormat("SharePlayを禁止した結果：{0}", resultRestrict);            
        }

        public override void Terminate()
        {
            int resultTerminate = TerminateSharePlay();
            Debug.LogFormat("ライブラリ（SharePlay）の終了結果：{0}", resultTerminate);
        }

        /// <summary>
        /// Returning true has the manager terminate this library within Start, directly after the
        /// ForbitSharePlay call, rather than leaving it initialized.
        /// </summary>
        public override bool IsTerminatePostRestrict() { return true; }
    }
}
