/*
 * Adds to the singleton base a serialized canvas whose render mode and world camera are copied
 * from the platform canvas scale manager on request.
 */
using UnityEngine;
using Seldalia.AppCommon.PlatformCanvasScale;

namespace Seldalia.AppCommon.System
{
    public class SingletonMonoBehaviourWithCanvas<T> : SingletonMonoBehaviour<T> where T : SingletonMonoBehaviour<T>
    {
        [SerializeField]
        private Canvas managerUICanvas = default;

        /// <summary>
        /// マネージャーUIのCanvasのRender ModeとWorld Cameraをプラットフォームに合わせて更新する
        /// </summary>
        public void UpdateManagerUICanvas()
        {
            // The canvas field must be assigned in the inspector.
            managerUICanvas.renderMode = SingletonMonoBehaviour<PlatformCanvasScaleManager>.Instance.GetRenderMode();
            managerUICanvas.worldCamera = SingletonMonoBehaviour<PlatformCanvasScaleManager>.Instance.GetMainCamera();
        }

    }
}
