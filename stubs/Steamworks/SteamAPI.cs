// Stand-in for the Steamworks.NET API (SteamAPI): the Steam client is taken to be running.
namespace Steamworks
{
    public static class SteamAPI
    {
        internal static bool IsInitialized { get; private set; }

        /// <summary>Connects to the Steam client; the stand-in's client is always there.</summary>
        public static bool Init()
        {
            IsInitialized = true;
            return true;
        }
    }
}
