/*
 * Chooses restriction objects by runtime platform when the singleton starts and runs each through
 * initialize, restrict and an optional immediate terminate; at application quit it calls Terminate
 * on each object in the chosen array. WSA player builds get one object, PS4 gets four, and other
 * platforms get none.
 */
using UnityEngine;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.SystemRestrict
{
    public class SystemRestrictManager : SingletonMonoBehaviour<SystemRestrictManager>
    {
        private ABaseSystemRestrict[] RestrictSystemArray { get; set; }

        private void Start()
        {
            RuntimePlatform runtimePlatform = Application.platform;

            // プラットフォームで制限をかける処理を入れ替える
            if (runtimePlatform == RuntimePlatform.WSAPlayerX86 || runtimePlatform == RuntimePlatform.WSAPlayerX64 || runtimePlatform == RuntimePlatform.WSAPlayerARM)
            {
                RestrictSystemArray = new ABaseSystemRestrict[]
                {
                    new UWPCaptureRestrict()
                };
            }
            else if (runtimePlatform == RuntimePlatform.PS4)
            {
                RestrictSystemArray = new ABaseSystemRestrict[]
                {
                    new PS4VideoRecodingRestrict(),
                    new PS4LiveStreamingRestrict(),
                    new PS4SharePlayRestrict(),
                    new PS4ScreenShotRestrict()
                };
            }
            else
            {
                // An empty array rather than null lets the loops here and at quit run zero times.
                RestrictSystemArray = new ABaseSystemRestrict[0];
            }

            // 入れ替えたプラットフォームの処理を流す
            foreach (ABaseSystemRestrict targetRestrict in RestrictSystemArray)
            {
                // Each object finishes all its steps before the next begins, in array order.
                targetRestrict.Init();
                targetRestrict.RestrictSystem();

                // On PS4, live streaming stays initialized while the other three terminate at
                // once.
                if (targetRestrict.IsTerminatePostRestrict())
                {
                    targetRestrict.Terminate();
                }
            }
        }

        /// <summary>
        /// アプリケーションを終了したときに、対象の要素を終了させる
        /// </summary>
        private void OnApplicationQuit()
        {
            // Relies on Start having filled the array.
            foreach (ABaseSystemRestrict targetRestrict in RestrictSystemArray)
            {
                targetRestrict.Terminate();
            }
        }
    }
}
