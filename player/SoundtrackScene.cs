namespace Seldalia.Player
{
    public static partial class Scenes
    {
        /// <summary>The soundtrack screen.</summary>
        public static void SoundtrackScene()
        {
        }
    }
}
