/*
 * Keeps persistent progress in static fields and writes it, together with the current run, to two
 * files under Application.persistentDataPath using one shared BinaryFormatter. Methods that change
 * discovered cards, win cards, events or crises first call LoadProfile when ProfileLoaded is
 * false, so data from disk is merged in before the first change. Save writes the run file and then
 * always rewrites the profile from the current static values. Load and CheckSaveFileVersion read
 * the run file back; CheckSaveFileVersion deletes it when it cannot be read or its Version is
 * below SaveVersion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SaveManager
{
    private static readonly BinaryFormatter _formatter = new BinaryFormatter();
    private static string SaveFileName = "QuavitorSaveFile.save";
    private static string ProfileSaveFileName = "QuavitorProfileSaveFile.save";
    /// <summary>
    /// Both paths are built once, when the class is first used.
    /// </summary>
    private static string SaveFilePath = Application.persistentDataPath + "/" + SaveFileName;
    private static string ProfileSaveFilePath = Application.persistentDataPath + "/" + ProfileSaveFileName;

    /// <summary>
    /// These lists are readonly and are handed by reference to ProfileSaveFile when saving, and
    /// LoadProfile adds into them rather than replacing them.
    /// </summary>
    public static readonly List<int> DiscoveredCards = new List<int>();
    public static readonly List<int> DiscoveredEvents = new List<int>();
    public static readonly List<int> DiscoveredWinCards = new List<int>();

    public static int NumCrisesMitigated = 0;
    public static int MaxTippingPointReached = 0;
    public static readonly List<ESectorType> SectorCardsDiscovered = new List<ESectorType>();
    public static TutorialEvents SeenTutorial = new TutorialEvents();
    public static bool GameWon = false;
    /// <summary>
    /// Set at the start of LoadProfile, so a missing or unreadable profile is not read again on
    /// later calls.
    /// </summary>
    public static bool ProfileLoaded = false;
    public static int CurrentStreak = 0;
    public static int MaxStreak = 0;
    public static bool HCScreenSeen = false;
    public static int GamesWon = 0;
    public static int CardsBuilt = 0;

    /// <summary>
    /// Save stamps this on every run file; CheckSaveFileVersion deletes any run file whose Version
    /// is lower.
    /// </summary>
    private const int SaveVersion = 1;

    public static void LoadProfileIfNeeded()
    {
        Debug.Log("checking load profile");
        if (!ProfileLoaded)
        {
            LoadProfile();
        }
    }

    /// <summary>
    /// Returns true only when the id was not yet in DiscoveredCards. The sector is recorded whether
    /// or not the card is new.
    /// </summary>
    public static bool AddCard(int id, ESectorType sectorType, string cardName, int totalCardCount)
    {
        if (!ProfileLoaded)
        {
            LoadProfile();
        }
        var addResult = !DiscoveredCards.Contains(id);
        if (addResult)
        {
            DiscoveredCards.Add(id);
            BeeServices.SetStat(StatNames.ClimateBuilder_Stat, DiscoveredCards.Count);
            // The ClimateBuilder progress call is made for counts 1 to 30 only; the 31st
            // discovered card skips it but still updates the stat and AllCards.
            if (DiscoveredCards.Count <= 30)
            {
                BeeServices.IncrementAchievement(AchievementNames.ClimateBuilder, 1, DiscoveredCards.Count, 30);
            }

            BeeServices.IncrementAchievement(AchievementNames.AllCards, 1, DiscoveredCards.Count, totalCardCount);
        }

        if (!SectorCardsDiscovered.Contains(sectorType))
        {
            SectorCardsDiscovered.Add(sectorType);
            BeeServices.SetStat(StatNames.SectorCards_Stat, SectorCardsDiscovered.Count);
            BeeServices.IncrementAchievement(AchievementNames.AllSectors, 1, SectorCardsDiscovered.Count, 4);
        }
        return addResult;
    }

    public static void AddWinCard(int id)
    {
        if (!ProfileLoaded)
        {
            LoadProfile();
        }
        if (!DiscoveredWinCards.Contains(id))
        {
            DiscoveredWinCards.Add(id);
            BeeServices.SetStat(StatNames.WinAll_Stat, DiscoveredWinCards.Count);
            
            BeeServices.IncrementAchievement(AchievementNames.WinAll, 1, DiscoveredWinCards.Count, 6);
        }
    }

    public static void AddEvent(int id)
    {
        if (!ProfileLoaded)
        {
            LoadProfile();
        }
        if (!DiscoveredEvents.Contains(id))
        {
            DiscoveredEvents.Add(id);
        }
    }

    public static void SolveEvent()
    {
        if (!ProfileLoaded)
        {
            LoadProfile();
        }
        // Counts every call; nothing here stops the same crisis from being counted twice.
        NumCrisesMitigated++;

        BeeServices.SetStat(StatNames.Crises_Stat, NumCrisesMitigated);
        BeeServices.SetGlobalStat(StatNames.CrisesAggregated_Stat, 1);
        
        BeeServices.IncrementAchievement(AchievementNames.Crises20, 1, NumCrisesMitigated, 20);
        BeeServices.IncrementAchievement(AchievementNames.Crises100, 1, NumCrisesMitigated, 100);
    }

    /// <summary>
    /// Keeps only the highest value seen, e.g. 2 then 1 leaves 2.
    /// </summary>
    public static void TippingPointReached(int i)
    {
        if (i > MaxTippingPointReached)
        {
            MaxTippingPointReached = i;
        }
    }

    public static void SetGameWon()
    {
        GameWon = true;
    }

    public static void Save(SaveFile data)
    {
        // The version is written into the caller's object before serializing, so the caller's
        // SaveFile is changed too.
        data.Version = SaveVersion;
        // File.Create replaces any earlier run file.
        FileStream fs = File.Create(SaveFilePath);
        _formatter.Serialize(fs, data);
        fs.Close();
        SaveProfile();
    }

    public static void SaveProfile()
    {
        // The constructor takes only some fields; the rest are set on the object afterwards, and
        // the volumes are read from GameSettings at save time.
        var profileData = new ProfileSaveFile(DiscoveredCards, DiscoveredEvents, DiscoveredWinCards, MaxTippingPointReached, SeenTutorial, SectorCardsDiscovered, GameWon, GamesWon, CardsBuilt);
        profileData.NumCrisesMitigated = NumCrisesMitigated;
        profileData.CurrentStreak = CurrentStreak;
        profileData.MaxStreak = MaxStreak;
        profileData.HCScreenSeen = HCScreenSeen;
        profileData.MusicVolume = GameSettings.MusicVolume;
        profileData.SoundVolume = GameSettings.SoundVolume;

        FileStream fs = File.Create(ProfileSaveFilePath);
        _formatter.Serialize(fs, profileData);
        fs.Close();
    }

    /// <summary>
    /// Returns null both when there is no run file and when it cannot be deserialized; the
    /// exception is only logged.
    /// </summary>
    public static SaveFile Load()
    {
        if (File.Exists(SaveFilePath))
        {
            try
            {
                using (FileStream fs = File.Open(SaveFilePath, FileMode.Open))
                {
                    return (SaveFile)_formatter.Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                return null;
            }
        }
        return null;
    }

    public static void LoadProfile()
    {
        // Setting the flag before reading means a failed or missing profile still counts as
        // loaded, leaving the in-memory defaults in use.
        ProfileLoaded = true;
        if (File.Exists(ProfileSaveFilePath))
        {
            ProfileSaveFile data;
            try
            {
                using (FileStream fs = File.Open(ProfileSaveFilePath, FileMode.Open))
                {
                    data = (ProfileSaveFile)_formatter.Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                // On a read error no static value is changed.
                return;
            }
            NumCrisesMitigated = data.NumCrisesMitigated;
            MaxTippingPointReached = data.TippingPointReached;
            SeenTutorial = data.SeenTutorial;
            MaxStreak = data.MaxStreak;
            CurrentStreak = data.CurrentStreak;
            HCScreenSeen = data.HCScreenSeen;
            GamesWon = data.GamesWon;
            CardsBuilt = data.CardsBuilt;
            // Loading the profile also overwrites the current music and sound volumes.
            GameSettings.MusicVolume = data.MusicVolume;
            GameSettings.SoundVolume = data.SoundVolume;

            if (SeenTutorial == null)
            { // for old save files
                SeenTutorial = new TutorialEvents();
            }

            // Each list is merged as a union without duplicates, and a null list in the file is
            // skipped. For example, DiscoveredCards [3] in memory and [3, 5] in the file give [3,
            // 5].
            if (data.DiscoveredCards != null)
            {
                foreach (var card in data.DiscoveredCards)
                {
                    if (!DiscoveredCards.Contains(card))
                    {
                        DiscoveredCards.Add(card);
                    }
                }
            }

            if (data.DiscoveredEvents != null)
            {
                foreach (var ev in data.DiscoveredEvents)
                {
                    if (!DiscoveredEvents.Contains(ev))
                    {
                        DiscoveredEvents.Add(ev);
                    }
                }
            }
            
            if (data.DiscoveredWinCards != null)
            {
                foreach (var winCard in data.DiscoveredWinCards)
                {
                    if (!DiscoveredWinCards.Contains(winCard))
                    {
                        DiscoveredWinCards.Add(winCard);
                    }
                }
            }

            if (data.SectorCardsDiscovered != null)
            {
                foreach (var sector in data.SectorCardsDiscovered)
                {
                    if (!SectorCardsDiscovered.Contains(sector))
                    {
                        SectorCardsDiscovered.Add(sector);
                    }
                }
            }

            // GameWon is taken from the file as it stands, so a true set in memory before loading
            // is replaced.
            GameWon = data.GameWon;
        }
        else
        {
            Debug.Log("Profile data not found");
        }
    }

    public static bool HasSaveFile()
    {
        return File.Exists(SaveFilePath);
    }

    /// <summary>
    /// Deserializes the whole run file only to read its Version, and does nothing when no run file
    /// exists.
    /// </summary>
    public static void CheckSaveFileVersion()
    {
        if (!HasSaveFile())
        {
            return; 
        }

        bool needToDelete = false;

        try
        {
            using (FileStream fs = File.Open(SaveFilePath, FileMode.Open))
            {
                var data = (SaveFile)_formatter.Deserialize(fs);
                if (data.Version < SaveVersion)
                {
                    needToDelete = true;
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            // An unreadable file is treated like an outdated one and deleted.
            needToDelete = true;
        }

        if (needToDelete)
        {
            DeleteSaveFile();
        }
    }

    /// <summary>
    /// A failed delete is logged and not thrown, so the file may still exist afterwards.
    /// </summary>
    public static void DeleteSaveFile()
    {
        Debug.Log("Deleting save file at " + SaveFilePath);
        if (File.Exists(SaveFilePath))
        {
            try
            {
                File.Delete(SaveFilePath);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }
    }

    /// <summary>
    /// Removes only the profile file; the static fields already in memory keep their values until
    /// changed.
    /// </summary>
    public static void DeleteProfileFile()
    {
        Debug.Log("Deleting profile save file at " + ProfileSaveFilePath);
        if (File.Exists(ProfileSaveFilePath))
        {
            try
            {
                File.Delete(ProfileSaveFilePath);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }
    }
}
