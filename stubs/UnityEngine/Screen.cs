// Stand-in for the Unity engine: Screen and Cursor, only the members the project calls. No
// window: the state is kept.
namespace UnityEngine
{
    /// <summary>The display: its mode and size.</summary>
    public static class Screen
    {
        private static bool isFullScreen;

        /// <summary>1920 x 1080 in a window at start.</summary>
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        /// <summary>As in the engine, a change applies when the current frame ends.</summary>
        public static bool fullScreen
        {
            get { return isFullScreen; }
            set { EngineLoop.Post(() => isFullScreen = value); }
        }

        internal static void Reset()
        {
            width = 1920;
            height = 1080;
            isFullScreen = false;
            Cursor.visible = true;
        }

        /// <summary>As in the engine, the new size and mode apply when the current frame ends.</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            EngineLoop.Post(() =>
            {
                Screen.width = width;
                Screen.height = height;
                isFullScreen = fullscreen;
            });
        }
    }

    /// <summary>The mouse pointer.</summary>
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
