/*
 * Serializable containers with no logic beyond copying constructors. SaveFile holds one run in
 * progress: resources, pending events, cards placed on the grid, sectors, upgrade price increases,
 * emission and progress counters, hardcore flag and a version number. ProfileSaveFile holds what
 * persists across runs, such as discoveries, tutorial flags, streaks, wins and volume settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

[System.Serializable]
public class SectorSaveData
{
    public ESectorType SectorType;
    public int NumAreaUpgrades;
    public float AccumEmissions;
    public bool FirstCardGenerated;
    public float Timer;
    public int UpgradingID;
}

[System.Serializable]
public class CardSaveData
{
    public int CardId;
    public int GridX;
    public int GridY;
    public float Timer;
    public bool TimerRunning;
    public float TimerMax;
    public int UpgradingID;
    /// <summary>
    /// Set per card alongside GridX and GridY.
    /// </summary>
    public int IncubatorIndex;
}

[System.Serializable]
public class EventSaveData
{
    public float Timer;
    public int CardId;
    /// <summary>
    /// Stored together with the remaining timer so a pending event can be rebuilt with its spawn
    /// details.
    /// </summary>
    public EventSpawnInfo SpawnInfo;

    public EventSaveData(int id, float t, EventSpawnInfo info)
    {
        CardId = id;
        Timer = t;
        SpawnInfo = info;
    }
}

[Serializable]
public struct UpgradeCardPriceIncrease
{
    public int CardId;
    /// <summary>
    /// Stored per card id, so price increases for upgrade cards persist in a saved run.
    /// </summary>
    public int MultipleCount;

    public UpgradeCardPriceIncrease(int id, int count)
    {
        CardId = id;
        MultipleCount = count;
    }
}


[System.Serializable]
public class SaveFile
{
    public Resources        Resources;
    public List<EventSaveData> Events;
    public List<CardSaveData> Cards;
    public List<SectorSaveData> Sectors;
    public List<UpgradeCardPriceIncrease> UpgradeCardPriceIncreases;
    public int              Emissions;
    public int              HighestEmission;
    public float            Secs;
    public int              LastTippingPoint;
    public bool             Industry20Destroyed;
    public int              NumFrackingOnBoard;
    public int              RoundsWith3Fracking;
    /// <summary>
    /// Stored with the run, so a continued game can restore the mode it was started in.
    /// </summary>
    public bool             HardcoreModeOn;
    public int Version;
}

[System.Serializable]
public class ProfileSaveFile
{
    public List<int>    DiscoveredCards;
    public List<int>    DiscoveredEvents;
    public List<int>    DiscoveredWinCards;
    public int          NumCrisesMitigated;
    public int          TippingPointReached;
    public TutorialEvents SeenTutorial;
    public List<ESectorType> SectorCardsDiscovered;
    public bool GameWon;
    public int CurrentStreak;
    public int MaxStreak;
    public bool HCScreenSeen;
    public int GamesWon;
    public float MusicVolume;
    public float SoundVolume;
    public int CardsBuilt;
    
    /// <summary>
    /// The constructor stores the list arguments by reference. It leaves NumCrisesMitigated,
    /// CurrentStreak, MaxStreak, HCScreenSeen and both volumes at their defaults of zero or false,
    /// so those must be set afterwards.
    /// </summary>
    public ProfileSaveFile(
        List<int> discoveredCards, 
        List<int> discoveredEvents, 
        List<int> discoveredWinCards, 
        int tippingpoint, 
        TutorialEvents seentut, 
        List<ESectorType> sectorCardsDiscovered, 
        bool gameWon,
        int gamesWon,
        int cardsBuilt
        )
    {
        DiscoveredCards = discoveredCards;
        DiscoveredEvents = discoveredEvents;
        DiscoveredWinCards = discoveredWinCards;
        SectorCardsDiscovered = sectorCardsDiscovered;
        TippingPointReached = tippingpoint;
        SeenTutorial = seentut;
        GameWon = gameWon;
        GamesWon = gamesWon;
        CardsBuilt = cardsBuilt;
    }
}

[Serializable]
public class TutorialEvents
{
    public bool IntroPart;
    public bool Event;
    public bool People;
    public bool Destroy;
    public bool Win;
    public bool HC;
    public bool HCDestroy;
}
