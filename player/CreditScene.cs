namespace Seldalia.Player
{
    public static partial class Scenes
    {
        /// <summary>The credits.</summary>
        public static void CreditScene()
        {
        }
    }
}
