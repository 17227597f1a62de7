/*
 * Drives the splash scene. After the base post-load step, it gives the splash controller the two
 * serialized wait times and a callback that loads the scene stored in the static nextSceneId,
 * which starts as TopScene.
 */
using System.Threading.Tasks;
using UnityEngine;
using Seldalia.AppCommon.SceneLoad;
using Seldalia.AppCommon.System;
using CommonConstant = Seldalia.FS03Common.System.FS03CommonConstant;
using AppCommonSplashScreen = Seldalia.AppCommon.SplashScreen;

namespace Seldalia.FS03Common.SplashScreen
{
    /// <summary>
    /// スプラッシュスクリーンシーンのコントローラーを提供するクラス
    /// </summary>
    public class SplashScreenSceneController : ABaseScene 
    {
        /// <summary>
        /// 遷移先のシーンID
        /// </summary>
        private static CommonConstant.SceneId nextSceneId = CommonConstant.SceneId.TopScene;

        /// <summary>
        /// Assigned in the inspector; Init calls it directly.
        /// </summary>
        [SerializeField]
        private AppCommonSplashScreen.SplashScreenController splashScreenController = default;

        /// <summary>
        /// ユーザーの入力を受け付ける待機時間を秒で取得・更新
        /// </summary>
        [SerializeField]
        private float acceptUserInputWaitSeconds = 5f;

        /// <summary>
        /// スプラッシュスクリーンを非表示にするまで待機時間を秒で取得・更新
        /// </summary>
        [SerializeField]
        private float deactivateSplashScreenWaitSeconds = 15f;

        /// <summary>
        /// 入力キーのシーン名を取得する
        /// </summary>
        /// <returns>入力キーのシーン名</returns>
        public override string GetInputKeySceneName()
        {
            // This scene returns an empty input key scene name.
            return "";
        }

        public override async Task PostImmediatelyLoadScene()
        {
            // The base step is awaited first, so the splash controller is set up only after it
            // completes.
            await base.PostImmediatelyLoadScene();
            Init();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            // The defaults are 5 and 15 seconds unless the inspector changes them.
            splashScreenController.Init(acceptUserInputWaitSeconds, deactivateSplashScreenWaitSeconds, 
                () => 
                { 
                    // The scene ID enum is cast to int for LoadScene.
                    SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadScene((int)nextSceneId);
                });
        }
    }
}
