using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the tests that play the game: the tables and scenes as the start program has them, the
/// engine and the game's static state fresh for each test, persistent data in a temporary folder,
/// and the start program's commands with what they print.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _output = new StringWriter();
    /// <summary>SaveManager keeps the first path it reads, so every test shares this folder, emptied after each.</summary>
    protected static readonly string DataPath = Directory.CreateTempSubdirectory("cardgame-test").FullName;

    protected GameTest()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = DataPath;
        ForgetProfile();
        GameSettings.HardcoreModeOn = false;
        GameManager.LoadFromSaveFile = false;
        I2.Loc.LocalizationManager.CurrentLanguage = "English";
        Scenes.LoadData();
        Scenes.RegisterAll();
        Console.SetOut(_output);
    }

    /// <summary>Clears what the profile holds in memory, as a fresh start of the program has it.</summary>
    protected static void ForgetProfile()
    {
        SaveManager.DiscoveredCards.Clear();
        SaveManager.DiscoveredEvents.Clear();
        SaveManager.DiscoveredWinCards.Clear();
        SaveManager.SectorCardsDiscovered.Clear();
        SaveManager.SeenTutorial = new TutorialEvents();
        SaveManager.NumCrisesMitigated = SaveManager.MaxTippingPointReached = 0;
        SaveManager.CurrentStreak = SaveManager.MaxStreak = SaveManager.GamesWon = SaveManager.CardsBuilt = 0;
        SaveManager.GameWon = SaveManager.ProfileLoaded = SaveManager.HCScreenSeen = false;
        GameSettings.MusicVolume = GameSettings.SoundVolume = 1f;
    }

    /// <summary>Marks every tutorial as seen, as a returning player's profile has it.</summary>
    protected static void SkipTutorials()
    {
        TutorialEvents seen = SaveManager.SeenTutorial;
        seen.IntroPart = seen.Event = seen.People = seen.Win = seen.Destroy = seen.HC = seen.HCDestroy = true;
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    protected string Run(params string[] lines)
    {
        int start = _output.GetStringBuilder().Length;
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
        return _output.ToString().Substring(start);
    }

    protected static T Find<T>(string name = null) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().First(c => name == null || c.name == name);
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        EngineLoop.Reset();
        Directory.Delete(DataPath, true);
        Directory.CreateDirectory(DataPath);
    }
}
