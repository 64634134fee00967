// Stand-in for Steamworks.NET (Steamworks), not the library itself: a Steam client that is not running.
using System.Text;

namespace Steamworks
{
    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

    public enum EResult
    {
        k_EResultOK = 1
    }

    public struct AppId_t
    {
        public AppId_t(uint value)
        {
        }
    }

    public struct CSteamID
    {
    }

    public struct SteamAPICall_t
    {
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public CSteamID m_steamIDUser;
    }

    public struct GlobalStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public static class Packsize
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class DllCheck
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class SteamAPI
    {
        /// <summary>
        /// Steam is not running, so it would relaunch the game itself: this process must quit.
        /// </summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            return true;
        }

        public static bool Init()
        {
            // Always fails here, as Steamworks.NET's Init does when no Steam client is running.
            return false;
        }

        public static void Shutdown()
        {
        }

        public static void RunCallbacks()
        {
        }
    }

    public static class SteamClient
    {
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
        {
        }
    }

    public static class SteamFriends
    {
        public static void ActivateGameOverlayToUser(string pchDialog, CSteamID steamID)
        {
        }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            return false;
        }

        public static SteamAPICall_t RequestGlobalStats(int nHistoryDays)
        {
            return new SteamAPICall_t();
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            return false;
        }

        public static bool SetAchievement(string pchName)
        {
            return false;
        }

        public static bool SetStat(string pchName, int nData)
        {
            return false;
        }

        public static bool SetStat(string pchName, float fData)
        {
            return false;
        }

        public static bool GetGlobalStat(string pchStatName, out long pData)
        {
            pData = 0;
            return false;
        }

        public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress)
        {
            return false;
        }

        public static bool StoreStats()
        {
            return false;
        }
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        public static Callback<T> Create(DispatchDelegate func)
        {
            // The handler is dropped, so it never runs; Steamworks.NET's Create registers it for
            // dispatch from SteamAPI.RunCallbacks.
            return new Callback<T>();
        }
    }

    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        public static CallResult<T> Create(APIDispatchDelegate func)
        {
            return new CallResult<T>();
        }

        /// <summary>
        /// Ignores the call handle, so the CallResult handler never fires, unlike Steamworks.NET.
        /// </summary>
        public void Set(SteamAPICall_t hAPICall)
        {
        }
    }
}
