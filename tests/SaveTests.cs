/*
 * Checks that a run and the profile survive exit to menu, focus loss and reopening the menu, and
 * that the menu drops save files it cannot use. SavePath reads the private save file name by
 * reflection. SavedRun and Profile turn the saved run and the in-memory profile into strings, so
 * two states can be compared in a single assertion.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>
    /// The file name comes from a private static field of SaveManager, so these tests follow it if
    /// it changes.
    /// </summary>
    private static string SavePath => Path.Combine(DataPath,
        (string)typeof(SaveManager).GetField("SaveFileName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null));

    /// <summary>The saved run without its timers, which go on running once the run is continued.</summary>
    private static string SavedRun()
    {
        string json = JsonSerializer.Serialize(SaveManager.Load(), new JsonSerializerOptions { IncludeFields = true });
        // The regex removes each Timer or Secs name and value pair. A stray comma may be left
        // behind, which is harmless because only two strings built the same way are compared.
        return Regex.Replace(json, "\"(Timer|Secs)\":[^,}]*", "");
    }

    private static string Profile()
    {
        // Every profile field, including both volumes, goes into one string, so any field lost on
        // reload makes the comparison fail.
        return string.Join(" ", string.Join(",", SaveManager.DiscoveredCards), string.Join(",", SaveManager.DiscoveredEvents),
            string.Join(",", SaveManager.DiscoveredWinCards), string.Join(",", SaveManager.SectorCardsDiscovered),
            SaveManager.NumCrisesMitigated, SaveManager.MaxTippingPointReached, JsonSerializer.Serialize(SaveManager.SeenTutorial, new JsonSerializerOptions { IncludeFields = true }),
            SaveManager.GameWon, SaveManager.CurrentStreak, SaveManager.MaxStreak, SaveManager.HCScreenSeen, SaveManager.GamesWon,
            SaveManager.CardsBuilt, GameSettings.MusicVolume, GameSettings.SoundVolume);
    }

    [Fact]
    public void ExitToMenuSavesTheRunThatContinueBringsBack()
    {
        SkipTutorials();
        Run("scene Cards", "tap DebugToggleButton", "type EventIdInput 906", "tap SpawnEventButton", "type CardIdInput 101", "tap SpawnCardButton");
        // Event 906 and card 101 are spawned before 37 fast-forwarded seconds. The run is then
        // paused, and resources and round are printed.
        string shown = Run("tap FastForwardButton", "wait 37", "tap HamburgerButton", "wait 0.5", "show Resources", "show RoundCounter");
        Run("tap MenuButton", "wait 1");
        string saved = SavedRun();
        float secs = SaveManager.Load().Secs;
        Assert.True(Find<MainMenuManager>().ContinueButtonSection.activeSelf);

        Run("tap ContinueButton", "wait 1");

        // Output before the first "> show" echo is dropped, so only the printed state is compared
        // with what Continue brings back.
        Assert.Equal(shown.Substring(shown.IndexOf("> show")), Run("show Resources", "show RoundCounter"));
        Assert.Contains("\"CardId\":101", saved);
        Assert.Contains("\"CardId\":906", saved);
        // A focus loss saves again. Apart from the timers, that save must match the one written on
        // exit to menu.
        Run("focus false");
        Assert.Equal(saved, SavedRun());
        // Only the Secs timer may have moved on, by between 0 and 1.5 seconds.
        Assert.InRange(SaveManager.Load().Secs - secs, 0f, 1.5f);
    }

    [Fact]
    public void FocusLossSavesTheRunAndTheProfile()
    {
        SkipTutorials();
        Run("scene Cards", "tap PlayButton", "wait 10", "focus false");
        SaveFile save = SaveManager.Load();

        Assert.Equal(Find<GameManager>().Resources.GetCurrentResources(), save.Resources);
        Assert.Equal(4, save.Sectors.Count);
        ForgetProfile();
        SaveManager.LoadProfile();
        // Playing for 10 s discovers only card 100, and focus loss writes it to the profile.
        Assert.Equal(new[] { 100 }, SaveManager.DiscoveredCards);
        Assert.True(SaveManager.SeenTutorial.IntroPart);
    }

    [Fact]
    public void ProfileComesBackWhenTheMenuOpens()
    {
        Run("scene MainMenu", "tap SettingsButton", "wait 0.5", "tap MusicOffButton", "tap SoundOffButton");
        SaveManager.DiscoveredCards.AddRange(new[] { 100, 101 });
        SaveManager.DiscoveredEvents.Add(901);
        SaveManager.DiscoveredWinCards.Add(443);
        SaveManager.SectorCardsDiscovered.Add(ESectorType.Science);
        SaveManager.NumCrisesMitigated = 3;
        SaveManager.TippingPointReached(2);
        SaveManager.SetGameWon();
        SaveManager.CurrentStreak = 2;
        SaveManager.MaxStreak = 4;
        SaveManager.HCScreenSeen = true;
        SaveManager.GamesWon = 5;
        SaveManager.CardsBuilt = 6;
        // Tutorials off marks every tip as seen and also saves the profile with all the fields set
        // above.
        Run("tap TutorialOffButton");
        string profile = Profile();

        ForgetProfile();
        // Opening the menu must load every field back and set the Music On and Tutorial On buttons
        // to match.
        Run("scene MainMenu");

        Assert.Equal(profile, Profile());
        Assert.True(Find<SettingsManager>().MusicOn.interactable);
        Assert.True(Find<SettingsManager>().TutorialOn.interactable);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MenuDropsAnUnreadableOrOldSave(bool corrupt)
    {
        // The file holds either three junk bytes or a well-formed save whose Version is 0. The
        // menu must delete both and offer New Game.
        using (FileStream file = File.Create(SavePath))
        {
            if (corrupt)
            {
                file.Write(new byte[] { 1, 2, 3 });
            }
            else
            {
#pragma warning disable SYSLIB0011
                new BinaryFormatter().Serialize(file, new SaveFile { Version = 0 });
#pragma warning restore SYSLIB0011
            }
        }

        Run("scene MainMenu");

        Assert.False(File.Exists(SavePath));
        Assert.True(Find<MainMenuManager>().NewButton.activeSelf);
    }

    [Fact]
    public void ContinueWithAnUnreadableSaveGoesBackToTheMenu()
    {
        SkipTutorials();
        // A real run save is written first, so that the Continue button is shown, and is then
        // overwritten with text.
        Run("scene Cards", "wait 1", "tap HamburgerButton", "wait 0.5", "tap MenuButton", "wait 1");
        File.WriteAllText(SavePath, "not a save");

        Run("tap ContinueButton", "wait 1");

        Assert.False(File.Exists(SavePath));
        Assert.True(Find<MainMenuManager>().NewButton.activeSelf);
    }
}
