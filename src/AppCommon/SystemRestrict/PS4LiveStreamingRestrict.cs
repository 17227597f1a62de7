/*
 * Forbids live streaming on PS4 through three native calls in the PS4AppCommon plugin, logging
 * each integer result without branching on it. It keeps the base IsTerminatePostRestrict of false,
 * so its library stays initialized until the manager terminates it at quit.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Seldalia.AppCommon.SystemRestrict
{
    public class PS4LiveStreamingRestrict : ABaseSystemRestrict
    {
        /// <summary>
        /// Resolved from the native plugin when first called.
        /// </summary>
        [DllImport("PS4AppCommon")]
        private static extern int InitializeGameLiveStreaming();

        [DllImport("PS4AppCommon")]
        private static extern int ForbitLiveStreaming();

        [DllImport("PS4AppCommon")]
        private static extern int TerminateGameLiveStreaming();

        public override void Init()
        {
            int resultInit = InitializeGameLiveStreaming();
            Debug.LogFormat("ライブラリ（GameLiveStreaming）の初期化結果：{0}", resultInit);
        }

        public override void RestrictSystem()
        {
            int resultRestricted = ForbitLiveStreaming();
            Debug.LogFormat("ライブ配信を禁止した結果：{0}", resultRestricted);
        }

        public override void Terminate()
        {
            int resultTerminate = TerminateGameLiveStreaming();
            Debug.LogFormat("ライブラリ（GameLiveStreaming）の終了結果：{0}", resultTerminate);
        }
    }
}
