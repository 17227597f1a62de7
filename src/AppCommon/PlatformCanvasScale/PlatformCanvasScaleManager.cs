using UnityEngine;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.PlatformCanvasScale
{
    /// <summary>
    /// 各CanvasのRender ModeとWorld Cameraを提供するマネージャークラス
    /// </summary>
    public class PlatformCanvasScaleManager : SingletonMonoBehaviour<PlatformCanvasScaleManager>
    {
        /// <summary>Canvasを描画するメインカメラ</summary>
        [SerializeField]
        private Camera mainCamera = default;

        /// <summary>
        /// Canvases are drawn by the main camera when one is set, else over the screen.
        /// </summary>
        public RenderMode GetRenderMode()
        {
            return mainCamera != null ? RenderMode.ScreenSpaceCamera : RenderMode.ScreenSpaceOverlay;
        }

        public Camera GetMainCamera()
        {
            return mainCamera;
        }
    }
}
