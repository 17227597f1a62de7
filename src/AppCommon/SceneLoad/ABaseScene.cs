/*
 * Base for a scene's root component. SceneLoadManager calls its unload hooks on the outgoing
 * scene, then its load hooks on the new one. The awaited async hook runs while the fade still
 * covers the screen.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using Seldalia.AppCommon.PlatformCanvasScale;
using Seldalia.AppCommon.System;
namespace Seldalia.AppCommon.SceneLoad
{
    public abstract class ABaseScene : MonoBehaviour
    {
        [SerializeField] protected Canvas sceneCanvas;
        public abstract string GetInputKeySceneName();
        public virtual void PreUnloadScene()
        {

        }
        public virtual void PreImmediatelyUnloadScene()
        {

        }
        public virtual async Task PostImmediatelyLoadScene()
        {
            await Task.CompletedTask;
        }
        public virtual void PostLoadScene()
        {

        }
        /// <summary>
        /// Needs sceneCanvas assigned. Copies the render mode and camera from the canvas scale
        /// manager.
        /// </summary>
        protected void UpdateSceneCanvas()
        {
            sceneCanvas.renderMode = SingletonMonoBehaviour<PlatformCanvasScaleManager>.Instance.GetRenderMode();
            sceneCanvas.worldCamera = SingletonMonoBehaviour<PlatformCanvasScaleManager>.Instance.GetMainCamera();
        }
    }
}
