// Stand-in for Steamworks.NET and its SteamManager sample script: no Steam client here, so Steam is never initialized and every call fails.
namespace Steamworks
{
    public static class SteamUserStats
    {
        public static bool GetAchievement(string name, out bool achieved) { achieved = false; return false; }
        public static bool SetAchievement(string name) => false;
        public static bool ClearAchievement(string name) => false;
        public static bool StoreStats() => false;
        public static bool ResetAllStats(bool achievementsToo) => false;
    }

    public static class SteamUtils
    {
        public static bool IsSteamRunningOnSteamDeck() => false;
    }
}

public class SteamManager : UnityEngine.MonoBehaviour
{
    public static bool Initialized => false;
}
