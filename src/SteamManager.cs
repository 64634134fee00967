using System;
using System.Text;
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour {
	private const uint SteamAppId = 0;

	protected static bool s_EverInitialized = false;

	protected static SteamManager s_instance;
	/// <summary>
	/// Reading this with no instance creates a new GameObject, whose Awake then attempts Steam
	/// initialization.
	/// </summary>
	protected static SteamManager Instance {
		get {
			if (s_instance == null) {
				return new GameObject("SteamManager").AddComponent<SteamManager>();
			} else {
				return s_instance;
			}
		}
	}

	protected bool m_bInitialized = false;
	public static bool Initialized {
		get {
			return Instance.m_bInitialized;
		}
	}
	
	private static CSteamID _userId;
	
	protected SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

	// Held here so the callback objects live until their replies are dispatched.
	private Callback<UserStatsReceived_t> _userStatsReceived;
	private CallResult<GlobalStatsReceived_t> _globalStatsResult;

    [AOT.MonoPInvokeCallback(typeof(SteamAPIWarningMessageHook_t))] 
    protected static void SteamAPIDebugTextHook(int nSeverity, System.Text.StringBuilder pchDebugText) {
	    Debug.LogWarning(pchDebugText);
    }

	/// <summary>
	/// Runs before the first scene loads, so static state from an earlier play session in the
	/// editor does not carry over when domain reload is off.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
	private static void InitOnPlayMode() {
		s_EverInitialized = false;
		s_instance = null;
	}

    protected virtual void Awake() {
	    // Only one instance of SteamManager at a time!
	    if (s_instance != null) {
		    // A duplicate removes itself before touching shared state, and its OnDestroy then
		    // returns early.
		    Destroy(gameObject);
		    return;
	    }

	    s_instance = this;

	    if (s_EverInitialized) {
		    // This is almost always an error.
		    // The most common case where this happens is when SteamManager gets destroyed because of Application.Quit(),
		    // and then some Steamworks code in some other OnDestroy gets called afterwards, creating a new SteamManager.
		    // You should never call Steamworks functions in OnDestroy, always prefer OnDisable if possible.
		    throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
	    }

	    // We want our SteamManager Instance to persist across scenes.
	    DontDestroyOnLoad(gameObject);

	    // Both version checks only log; initialization continues either way.
	    if (!Packsize.Test()) {
		    Debug.LogError(
			    "[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.",
			    this);
	    }

	    if (!DllCheck.Test()) {
		    Debug.LogError(
			    "[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.",
			    this);
	    }

	    try {
		    // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the
		    // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.
		    // See the Valve documentation for more information: https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
		    if (SteamAPI.RestartAppIfNecessary(new AppId_t(SteamAppId))) {
			    // Steam starts the game again itself, so this process must exit.
			    Application.Quit();
			    return;
		    }
	    }
	    catch (System.DllNotFoundException e) {
		    // We catch this exception here, as it will be the first occurrence of it.

		    Debug.LogError(
			    "[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" +
			    e, this);

		    Application.Quit();
		    return;
	    }

	    // Initializes the Steamworks API.
	    // If this returns false then this indicates one of the following conditions:
	    // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
	    // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline language="text"]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline language="text"]steam_appid.txt[/code-inline] file.
	    // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
	    // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
	    // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
	    // Valve's documentation for this is located here:
	    // https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
	    m_bInitialized = SteamAPI.Init();
	    if (!m_bInitialized) {
		    Debug.LogError(
			    "[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.",
			    this);

		    return;
	    }
	    // Registered before the request so the reply is caught. Replies are dispatched only by
	    // RunCallbacks in Update.
	    _userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
	    var isRequested = SteamUserStats.RequestCurrentStats();
	    Debug.Log( "Steam RequestCurrentStats success:" + isRequested + " recieved:" + _userStatsReceived);
	    
	    // Failed paths return before this line, so only a fully successful start blocks a second
	    // initialization.
	    s_EverInitialized = true;
    }
    

    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
	    if (!Initialized)
		    return;

	    // Stats replies for any other game id are ignored.
	    if ((ulong) SteamAppId == pCallback.m_nGameID)
	    {
		    _userId = pCallback.m_steamIDUser;
		    Debug.Log("user info recieved:" + pCallback.m_steamIDUser);
		    _globalStatsResult = CallResult<GlobalStatsReceived_t>.Create(OnGlobalStatsReceived);
		    // The argument is the number of days of global history requested.
		    SteamAPICall_t handle = SteamUserStats.RequestGlobalStats(1);
		    _globalStatsResult.Set(handle);
	    }
    }
    
     private void OnGlobalStatsReceived(GlobalStatsReceived_t pCallback, bool failed) 
    {
        if (!Initialized || failed)
                return;
     
            if ((ulong) SteamAppId == pCallback.m_nGameID && pCallback.m_eResult == EResult.k_EResultOK)
            {
                Debug.Log("Global stats recieved");
            }
     }

    /// <summary>
    /// Reclaims the singleton slot if it is empty. The warning hook is installed once, and only
    /// after a successful Init.
    /// </summary>
    protected virtual void OnEnable() {
	    if (s_instance == null) {
		    s_instance = this;
	    }

	    if (!m_bInitialized) {
		    return;
	    }

	    if (m_SteamAPIWarningMessageHook == null) {
		    // Set up our callback to recieve warning messages from Steam.
		    // You must launch with "-debug_steamapi" in the launch args to recieve warnings.
		    m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
		    SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
	    }
    }

    public static void ResetAchievements()
    {
	    if (SteamManager.s_instance == null || !SteamManager.s_instance.m_bInitialized)
		    return;

	    // Passing true clears achievements as well as stats.
	    SteamUserStats.ResetAllStats(true);
    }
    
    public static void UnlockAchievement(String achievementcode)
    { 
		    if (SteamManager.s_instance == null)
			    return;

		    if (!SteamManager.s_instance.m_bInitialized)
		    {
			    Debug.Log("Steam not initialized");
			    return;
		    }

		    SteamUserStats.SetAchievement(achievementcode);
		    // Achievements are stored immediately. The SetStat overloads only set values, and
		    // SaveStats uploads them.
		    SteamUserStats.StoreStats();
    }
    
    public static void SetStat(String statecode, int value)
    {
	    if (SteamManager.s_instance == null)
		    return;

	    if (!SteamManager.s_instance.m_bInitialized)
	    {
		    Debug.Log("Steam not initialized");
		    return;
	    }

	    SteamUserStats.SetStat(statecode, value);
	    
	    if (statecode == StatNames.WinAll_Stat.ToString())
	    {
		    // Shows a progress notice of value out of a maximum of 6.
		    SteamUserStats.IndicateAchievementProgress(statecode, (uint)value, 6); 
	    }
    }
    
    public static void SetStat(String statecode, float value)
    {
	    if (SteamManager.s_instance == null)
		    return;

	    if (!SteamManager.s_instance.m_bInitialized)
	    {
		    Debug.Log("Steam not initialized");
		    return;
	    }

	    SteamUserStats.SetStat(statecode, value);
    }

    public static void SetGlobalStat(String statecode, int value)
    {
	    if (SteamManager.s_instance == null)
		    return;

	    if (!SteamManager.s_instance.m_bInitialized)
	    {
		    Debug.Log("Steam not initialized");
		    return;
	    }
	    
	    // Adds value to the global total for this stat and writes the sum as a float stat.
	    long l = 0;
	    SteamUserStats.GetGlobalStat(statecode, out l);

	    SteamUserStats.SetStat(statecode, (float)(l+value));
    }

    
    public static void SaveStats() {
	    if (SteamManager.s_instance == null)
		    return;

	    if (!SteamManager.s_instance.m_bInitialized)
	    {
		    Debug.Log("Steam not initialized");
		    return;
	    }

	    SteamUserStats.StoreStats();
    }
    
    public static void ShowAchievements()
    {
	    if (SteamManager.s_instance == null || !SteamManager.s_instance.m_bInitialized)
		    return;

	    SteamFriends.ActivateGameOverlayToUser("achievements", _userId);
    }
    

    protected virtual void OnDestroy() {
	    // Only the owning instance clears the slot and shuts Steam down.
	    if (s_instance != this) {
		    return;
	    }

	    s_instance = null;

	    if (!m_bInitialized) {
		    return;
	    }

	    // Shutdown is paired with a successful Init only.
	    SteamAPI.Shutdown();
    }

    /// <summary>
    /// No Steam callback or call result fires except through this call.
    /// </summary>
    protected virtual void Update() {
	    if (!m_bInitialized) {
		    return;
	    }

	    // Run Steam client callbacks
	    SteamAPI.RunCallbacks();
    }
}
