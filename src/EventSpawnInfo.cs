/*
 * Records how an event card was spawned and, where relevant, the ID of the event that spawned it.
 */
using System;

[Serializable]
public class EventSpawnInfo
{
    public EEventSpawnType SpawnType;
    public int FromID;

    public EventSpawnInfo() {
        SpawnType = EEventSpawnType.Random;
        // -1 marks that there is no source event.
        FromID = -1;
    }

    public EventSpawnInfo(int fromID, EEventSpawnType spawnType)
    {
        SpawnType = spawnType;
        FromID = fromID;
    }

    public EventSpawnInfo(int fromID)
    {
        SpawnType = EEventSpawnType.FromEvent;
        FromID = fromID;
    }

    /// <summary>
    /// FromID keeps the int default of 0 here, not -1.
    /// </summary>
    public EventSpawnInfo(EEventSpawnType spawnType)
    {
        SpawnType = spawnType;
    }
}
