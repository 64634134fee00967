/*
 * Sends achievement and stat events to every DebugAchievementsCanvas in the loaded scene rather
 * than to a platform service, while most other calls are empty or return false. UnlockAchievement
 * records each name in a session list, which ResetAchievements clears together with the save and
 * profile files. Manual sign-in hands off to GameServices.Instance and reports back only a failed
 * login.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BeeServices
{
    /// <summary>
    /// Unlocks requested this session; cleared by ResetAchievements.
    /// </summary>
    private static readonly List<AchievementNames> _calledAchievements = new List<AchievementNames>();

    public static void Init()
    {
    }

    public static void UnlockAchievement(AchievementNames achievementName)
    {
        // AchievementComplete returns false here, so every call records an entry, repeats
        // included.
        if (AchievementComplete(achievementName)) return;
            
        _calledAchievements.Add(achievementName);
        // FindObjectsOfType scans the scene on each call, so every active canvas shows the unlock,
        // and nothing is shown when no canvas exists.
        foreach (var canvas in Object.FindObjectsOfType<DebugAchievementsCanvas>()) canvas.ShowAchievementComplete(achievementName);
    }

    public static void IncrementAchievement(AchievementNames achievementName, int steps, int progress, int max)
    {
        // Since AchievementComplete yields false, this guard never returns and progress is always
        // forwarded.
        if (AchievementComplete(achievementName)) return;
            
        // Progress becomes a whole percentage rounded up, e.g. 3 of 8 gives 37.5, shown as 38; max
        // must be nonzero for a meaningful value.
        int steamProgress = Mathf.CeilToInt((progress / (float) max) * 100);
        foreach (var canvas in Object.FindObjectsOfType<DebugAchievementsCanvas>()) canvas.ShowAchievementIncremented(achievementName, steamProgress);
    }

    public static void SetStat(StatNames statName, int progress)
    {
        // The value is passed unchanged to each canvas found in the scene.
        foreach (var canvas in Object.FindObjectsOfType<DebugAchievementsCanvas>()) canvas.ShowStatIncremented(statName, progress);
    }

    public static void SetStat(StatNames statName, float progress)
    {
    }

    public static void SetGlobalStat(StatNames statName, int increment = 1)
    {
    }

    public static void SaveStats()
    {
    }

    public static void ShowAchievements()
    {
    }

    public static void ShowLeaderboards()
    {
    }

    public static void SubmitScore(LeaderboardNames leaderboardName, float score)
    {
    }

    public static bool AchievementComplete(AchievementNames achievementName)
    {
        return false;
    }

    public static void ShowLeaderboard(LeaderboardNames leaderboardName)
    {
    }

    public static void ResetAchievements()
    {
        // This also deletes the save and profile files, wiping board progress along with
        // achievements.
        _calledAchievements.Clear();
        SaveManager.DeleteSaveFile();
        SaveManager.DeleteProfileFile();
    }

    public static bool IsSignedIn()
    {
        return false;
    }

    public static void SignInManual(UnityEngine.Events.UnityAction onFailAction)
    {
        // Only failure is reported back; a successful login invokes nothing here.
        GameServices.Instance.LogIn(success =>
        {
            if (!success)
            {
                onFailAction();
            }
        });
    }
}
