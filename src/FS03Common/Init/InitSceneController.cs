/*
 * Acts as the boot scene. A static hook that runs before the first scene loads redirects any
 * launch that starts elsewhere to the init scene and remembers where the launch began. Start then
 * prepares the shared managers, user data, screen mode, dialog data, the Steam purchase check,
 * Steam input and audio before loading the remembered scene. When the game is launched from the
 * init scene itself, the next scene is the splash screen.
 */
namespace Seldalia.FS03Common.Init
{
    using global::System.Runtime.CompilerServices;
    using Seldalia.AppCommon.CommonDialog;
    using Seldalia.AppCommon.Extension;
    using Seldalia.AppCommon.MouseUI;
    using Seldalia.AppCommon.PurchaseCheck;
    using Seldalia.AppCommon.RuntimeDevice;
    using Seldalia.AppCommon.ScreenMode;
    using Seldalia.AppCommon.SceneLoad;
    using Seldalia.AppCommon.Steam;
    using Seldalia.AppCommon.System;
    using Seldalia.AppCommon.UserData;
    using Seldalia.AppCommon.UserInput;
    using Seldalia.FS03Common.System;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class InitSceneController : ABaseScene
    {
        [SerializeField]
        private SteamPurchaseConfirmation steamPurchaseConfirmation;

        [SerializeField]
        private ScreenModeChanger screenModeChanger;

        /// <summary>
        /// Defaults to the splash screen, and is overwritten only by SceneLoadViaInitScene when
        /// play begins in another scene. Because it is static, it survives the scene change.
        /// </summary>
        private static FS03CommonConstant.SceneId nextSceneId = FS03CommonConstant.SceneId.SplashScreenScene;

        public override string GetInputKeySceneName()
        {
            return string.Empty;
        }

        private async void Start()
        {
            this.UpdateSceneCanvas();

            SingletonMonoBehaviour<MouseUIManager>.Instance.UpdateManagerUICanvas();
            SingletonMonoBehaviour<CommonDialogManager>.Instance.UpdateManagerUICanvas();
            SingletonMonoBehaviour<UserInputManager>.Instance.UpdateManagerUICanvas();
            SingletonMonoBehaviour<SceneLoadManager>.Instance.UpdateManagerUICanvas();

            Singleton<UserDataManager>.Instance.LoadUserData();

            SingletonMonoBehaviour<UserInputManager>.Instance.LoadInputKeyGuideSpriteAtlas();

            if (Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC())
            {
                this.screenModeChanger.Init();
                // Awaited, so later steps run only after the switch to full screen has finished.
                await this.screenModeChanger.ChangeToFullScreen();
            }

            await SingletonMonoBehaviour<CommonDialogManager>.Instance.LoadDialogMasterData();

            this.steamPurchaseConfirmation.PurchaseConfirmation();

            if (!this.steamPurchaseConfirmation.IsPurchaseConfirmed)
            {
                // Without a confirmed purchase, Start ends here, skipping Steam input setup, audio
                // setup and the next scene load.
                return;
            }

            SingletonMonoBehaviour<SteamInputManager>.Instance.SteamInputInit();

            // オーディオ設定を調整
            if (Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC())
            {
                AudioConfiguration clonedConfig = AudioSettings.GetConfiguration();

                Debug.LogFormat("Audioコンフィグ設定前\nDSPBufferSize：{0}\nSampleRate：{1}", clonedConfig.dspBufferSize, clonedConfig.sampleRate);

                // On PC the DSP buffer is set to 2048 samples and the sample rate to 96000 Hz, and
                // AudioSettings.Reset then reinitialises the audio system with this configuration.
                clonedConfig.dspBufferSize = 2048;
                clonedConfig.sampleRate = 96000;

                AudioSettings.Reset(clonedConfig);

                Debug.LogFormat("Audioコンフィグを設定します\nDSPBufferSize：{0}\nSampleRate：{1}", clonedConfig.dspBufferSize, clonedConfig.sampleRate);
            }

            // Read back on every platform, so the log shows the configuration actually in effect.
            AudioConfiguration currentConfig = AudioSettings.GetConfiguration();
            Debug.LogFormat("Audio設定 DSP:{0} SampleRate:{1}", currentConfig.dspBufferSize, currentConfig.sampleRate);

            // Initシーンからの遷移の場合
            SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadScene((int)nextSceneId);
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void SceneLoadViaInitScene()
        {
            // Runs once before the first scene loads. If the init scene is not the one loading,
            // the active scene's build index is kept as the destination and the init scene is
            // loaded instead. This relies on SceneId values matching build indexes.
            if (!SceneManager.GetSceneByName(FS03CommonConstant.SceneId.InitScene.ToString()).IsValid())
            {
                Scene currentScene = SceneManager.GetActiveScene();

                Debug.LogFormat("InitScene経由で読み込みます。：{0}", currentScene.name);

                // Example: starting play in the scene at build index 3 stores SceneId 3, so Start
                // later loads scene 3 instead of the splash screen.
                nextSceneId = (FS03CommonConstant.SceneId)currentScene.buildIndex;

                SceneManager.LoadScene((int)FS03CommonConstant.SceneId.InitScene);
            }
        }
    }
}
