/*
 * Runs a scene change behind a fade. LoadScene starts one async sequence at a time: it tells the
 * current ABaseScene it is leaving, covers the screen and swaps scenes. It then finds the new
 * ABaseScene and lets it prepare before uncovering. IsSceneUnloading is public so other code can
 * see that the unload half is under way, and the input viewer is disabled during that half.
 */
using Seldalia.AppCommon.Extension;
using Seldalia.AppCommon.Fade;
using Seldalia.AppCommon.PlatformCanvasScale;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace Seldalia.AppCommon.SceneLoad
{
    public class SceneLoadManager : SingletonMonoBehaviourWithCanvas<SceneLoadManager>
    {
        [SerializeField] private UIFadeController targetFadeController;
        [SerializeField] private float fadeTime;
        public bool IsSceneUnloading { get; private set; }
        private ABaseScene TargetBaseScene { get; set; }
        private bool IsSceneLoading { get; set; }
        public void LoadScene(int sceneId)
        {
            // Calls made while a change is running are dropped, not queued.
            if (IsSceneLoading) return;
            IsSceneLoading = true;
            LoadSceneCoroutine(sceneId);
        }

        private async void LoadSceneCoroutine(int sceneId)
        {
            IsSceneUnloading = true;
            UserInputManager.Instance.DisableInputViewer();
            TargetBaseScene?.PreUnloadScene();
            await targetFadeController.FadeIn(fadeTime);
            UserInputManager.Instance.HideUserInputGuideViewImmediately();
            TargetBaseScene?.PreImmediatelyUnloadScene();
            #region これがやりたかった処理
            await LoadSceneAsync(sceneId);
            #endregion
            IsSceneUnloading = false;
            UserInputManager.Instance.EnableInputViewer();
            // The new scene's root is looked up after the load. If none exists, the later hooks
            // are skipped and the field stays null.
            TargetBaseScene = FindObjectOfType<ABaseScene>();
            if (TargetBaseScene != null) await TargetBaseScene.PostImmediatelyLoadScene();
            await targetFadeController.FadeOut(fadeTime);
            TargetBaseScene?.PostLoadScene();


            IsSceneLoading = false;
        }
        public string GetInputKeyPrefix()
        {
            // Throws a NullReferenceException before any load, or when the last load found no
            // ABaseScene.
            return TargetBaseScene.GetInputKeySceneName();
        }
        private IEnumerator LoadSceneAsync(int sceneId)
        {
            yield return SceneManager.LoadSceneAsync(sceneId);
        }
    }
}
