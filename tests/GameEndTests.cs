/*
 * Drives the card scene to a win or a loss and checks the end screen, the win streak and the
 * profile saved afterwards. Spawn, Win and Lose feed the same debug-panel commands into the shared
 * Run helper, and each test then reads texts, managers and save state. The constructor marks every
 * tutorial as seen, so no tip holds up the run. It also sets both streaks to 2, so a win should
 * read 3/3 and a loss 0/2.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

public class GameEndTests : GameTest
{
    public GameEndTests()
    {
        SkipTutorials();
        SaveManager.CurrentStreak = SaveManager.MaxStreak = 2;
    }

    /// <summary>
    /// Opens the debug panel, types the id into the named input field, taps the spawn button and
    /// closes the panel again. Returns only what these four commands printed.
    /// </summary>
    private string Spawn(string input, int id, string button)
    {
        return Run("tap DebugToggleButton", $"type {input} {id}", "tap " + button, "tap DebugToggleButton");
    }

    /// <summary>
    /// Spawns each id in before first, then card 110, whose arrival ends the game won. Only the
    /// last spawn's output and the following wait are returned.
    /// </summary>
    private string Win(params int[] before)
    {
        Run("scene Cards", "wait 1");
        foreach (int id in before)
        {
            Spawn("CardIdInput", id, "SpawnCardButton");
        }
        return Spawn("CardIdInput", 110, "SpawnCardButton") + Run("wait 4");
    }

    private string Lose()
    {
        Run("scene Cards", "wait 1");
        // Event 954 ends the game lost. Fast-forward plus a 30-second wait gives that event time
        // to run out.
        return Spawn("EventIdInput", 954, "SpawnEventButton") + Run("tap FastForwardButton", "wait 30");
    }

    private static string Text(string name)
    {
        // Find takes the first match, so a missing object throws instead of returning null.
        return Find<TextMeshPro>(name).text;
    }

    [Fact]
    public void WinCardEndsTheGameWonAndRaisesTheStreak()
    {
        Win();
        Run("wait 4");

        Assert.Equal("You win!", Text("YouWinLose"));
        Assert.Equal("Industry runs on clean power. You saved the planet!", Text("BottomText"));
        Assert.Equal("Win streak: 3\nBest streak: 3", Text("TipText"));
        Assert.Equal(1, SaveManager.GamesWon);
        // A won game leaves no run to continue, so there is no save file.
        Assert.False(SaveManager.HasSaveFile());

        // Clearing memory and reloading from disk shows that the streak and the win card were
        // written to the profile, not just held in memory.
        ForgetProfile();
        SaveManager.LoadProfile();
        Assert.Equal((3, 3, true), (SaveManager.CurrentStreak, SaveManager.MaxStreak, SaveManager.GameWon));
        Assert.Contains(110, SaveManager.DiscoveredWinCards);
    }

    [Fact]
    public void GameOverEventEndsTheGameLostAndResetsTheStreak()
    {
        Lose();
        Run("wait 4");

        Assert.Equal("You lose", Text("YouWinLose"));
        Assert.Equal("The climate crisis was too strong this time. Try another path.", Text("BottomText"));
        Assert.Equal("Win streak: 0\nBest streak: 2", Text("TipText"));
        Assert.Equal(0, SaveManager.GamesWon);

        // Neither a focus loss nor Escape on the end screen may write a run save or open the pause
        // menu.
        Run("focus false", "key Escape");
        Assert.False(SaveManager.HasSaveFile());
        Assert.False(Find<GameManager>().PauseMenu.IsOpen);
    }

    [Fact]
    public void EyeShowsTheBoardAndPlayAgainStartsANewGame()
    {
        Win();
        GameEndManager end = Find<GameEndManager>();
        Run("tap EyeButton");
        // The eye button moves the end panel up to y 9999 to uncover the board. Tapping it again
        // brings the panel back to 0, and the board is emptied of upgrade cards.
        Assert.Equal(9999, end.transform.position.y);
        Assert.False(Find<CameraMovement>().GetComponent<Blur>().enabled);
        Assert.Contains(Object.FindObjectsOfType<UpgradeCard>(), c => c.Data.Id == 110 && c.transform.parent.name == "Board");

        Run("tap EyeButton");
        Assert.Equal(0, end.transform.position.y);
        Assert.DoesNotContain(Object.FindObjectsOfType<UpgradeCard>(), c => c.transform.parent.name == "Board");

        Run("tap PlayAgainButton", "wait 8");
        Assert.Null(Commands.Find("GameEnd"));
        // Card 100 is present after Play Again, which shows a fresh board.
        Assert.Contains(Object.FindObjectsOfType<UpgradeCard>(), c => c.Data.Id == 100);
    }

    [Fact]
    public void BackToMenuLoadsTheMainMenu()
    {
        Win();
        Run("tap BackToMenuButton", "wait 1");

        Assert.NotNull(Find<MainMenuManager>());
        Assert.Null(Commands.Find("GameEnd", false));
    }

    [Fact]
    public void ShareWritesTheScreenshot()
    {
        Lose();
        Find<GameEndManager>().ShareScreenshot();
        string output = Run("wait 0.1");

        // The share command prints "share " followed by the file path, and the capture group takes
        // that path. The file must sit in the temporary cache folder and begin with the PNG
        // signature bytes.
        string file = Regex.Match(output, "share (.*)").Groups[1].Value.Trim();
        Assert.Equal(Application.temporaryCachePath, Path.GetDirectoryName(file));
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
    }

    [Fact]
    public void OnlyTheFirstWinCountsWhenTwoWinCardsAppear()
    {
        Run("scene Cards", "wait 1");
        Spawn("CardIdInput", 110, "SpawnCardButton");
        // Card 211 arrives while 110 is already ending the game. The streak rises only from 2 to
        // 3, and the bottom text is still 110's message.
        Spawn("CardIdInput", 211, "SpawnCardButton");
        Run("wait 8");

        Assert.Equal(3, SaveManager.CurrentStreak);
        Assert.Equal(1, SaveManager.GamesWon);
        Assert.Equal("Industry runs on clean power. You saved the planet!", Text("BottomText"));
    }

    [Fact]
    public void EasterEggCardOnTheBoardReplacesTheWinTip()
    {
        // Card 306 is spawned before 110, so it is already on the board when the end screen fills
        // its tip text.
        Win(306);
        Run("wait 7");

        Assert.Equal("And people still meet in virtual worlds.", Text("TipText"));
    }
}
