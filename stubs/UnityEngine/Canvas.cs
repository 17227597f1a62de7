// Stand-in for the Unity engine: canvases, cameras and canvas groups (state only, no rendering).
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    public class Camera : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

        public Camera worldCamera { get; set; }
    }

    /// <summary>
    /// Alpha, raycast blocking and interactability for its object and its children: a graphic
    /// under a group that does not block raycasts is not hit (<see cref="UI.Graphic.Raycast"/>),
    /// and a selectable under a group that is not interactable is not interactable.
    /// </summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool blocksRaycasts { get; set; } = true;

        public bool interactable { get; set; } = true;
    }
}
