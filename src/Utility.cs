using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Board geometry in world units, fixed ids and the HUD depth shared by many scripts.
/// </summary>
public static class Utility
{
    public const float CardWidth = 152f;
    public const float CardHeight = 212f;
    public const float GridPadding = 20f;
    public const float ExtraSectorPadSize = 60f;
    public const float SectorAreaPadSize = 30f;
    public const int GridMaxSize = 50;
    public const int HungerEventID = 940;

    public static float HudZOffset;

    public static CustomYieldInstruction WaitUntilEvent(UnityEvent unityEvent)
    {
        bool raised = false;
        unityEvent.AddListener(() => raised = true);
        return new WaitUntil(() => raised);
    }
}
