// Stand-in for the Steamworks.NET API (SteamApps): the app is unpaid unless a test sets it.
namespace Steamworks
{
    public static class SteamApps
    {
        private static bool isSubscribed;

        /// <summary>Whether the user owns the app; false unless SetSubscribedForTest(true) was called.</summary>
        public static bool BIsSubscribed()
        {
            return SteamAPI.IsInitialized && isSubscribed;
        }

        /// <summary>Stand-in only: a test's own call sets the ownership answer.</summary>
        public static void SetSubscribedForTest(bool subscribed)
        {
            isSubscribed = subscribed;
        }
    }
}
