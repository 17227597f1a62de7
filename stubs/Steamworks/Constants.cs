// Stand-in for the Steamworks.NET API (Constants).
namespace Steamworks
{
    public static class Constants
    {
        public const int STEAM_INPUT_MAX_COUNT = 16;
    }
}
