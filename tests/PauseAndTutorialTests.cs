/*
 * Checks the pause menu, the encyclopedia and help screens, and the tutorial tips shown in the
 * card scene. Game looks up the GameManager again on each access, so after a restart it returns
 * the new instance. Tutorial reads the current tip text, and Spawn adds a card or event through
 * the debug panel. Most tests mark every tutorial as seen and then clear only the flags of the tip
 * under test, so no other tip gets in the way.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class PauseAndTutorialTests : GameTest
{
    private static GameManager Game => Find<GameManager>();

    private static bool Active(string name)
    {
        return Commands.Find(name) != null;
    }

    private static string Tutorial()
    {
        return Find<TutorialText>().GetComponent<TextMeshPro>().text;
    }

    private string Spawn(string input, int id, string button)
    {
        return Run("tap DebugToggleButton", $"type {input} {id}", "tap " + button, "tap DebugToggleButton");
    }

    [Fact]
    public void EscapeOpensThePauseMenuAndResumeKeepsTheSpeed()
    {
        SkipTutorials();
        // Fast-forward is switched on before pausing, so resuming must restore FastForwardSpeedup
        // and not 1.
        Run("scene Cards", "wait 1", "tap FastForwardButton", "key Escape", "wait 0.5");
        Assert.True(Game.PauseMenu.IsOpen);
        Assert.Equal(0f, Game.TimeManager.CurrentTimeScale);
        Assert.True(Game.CameraMovement.GetComponent<Blur>().enabled);

        Run("tap ResumeButton", "wait 0.5");
        Assert.False(Game.PauseMenu.IsOpen);
        Assert.Equal(Scenes.InitData.FastForwardSpeedup, Game.TimeManager.CurrentTimeScale);
        Assert.False(Game.CameraMovement.GetComponent<Blur>().enabled);

        // A second Escape closes the menu that the first one opened.
        Run("key Escape", "wait 0.5", "key Escape", "wait 0.5");
        Assert.False(Game.PauseMenu.IsOpen);
    }

    [Fact]
    public void EscapeDuringATipOpensAPauseMenuThatResumes()
    {
        // Tutorials are not skipped here, so the welcome tip is showing when Escape is pressed.
        // After Resume, the same tip is still there.
        Run("scene Cards", "wait 1", "key Escape", "wait 0.5");
        Assert.True(Game.PauseMenu.IsOpen);

        Run("tap ResumeButton", "wait 0.5");
        Assert.False(Game.PauseMenu.IsOpen);
        Assert.Equal("Welcome! The planet needs your help. Click this text to go on.", Tutorial());
    }

    [Fact]
    public void RestartBeginsANewGameAndBreaksTheStreak()
    {
        SkipTutorials();
        SaveManager.CurrentStreak = 2;
        Run("scene Cards", "wait 8");
        GameManager first = Game;
        Run("tap HamburgerButton", "wait 0.5", "tap RestartButton", "wait 1");

        // Restart builds a new GameManager instead of resetting the old one.
        Assert.NotSame(first, Game);
        Assert.False(Game.PauseMenu.IsOpen);
        ForgetProfile();
        SaveManager.LoadProfile();
        // Restarting counts as abandoning the run, so the saved streak drops from 2 to 0.
        Assert.Equal(0, SaveManager.CurrentStreak);
    }

    [Fact]
    public void ExitToMenuSavesTheRunForContinue()
    {
        SkipTutorials();
        Run("scene Cards", "wait 8", "tap HamburgerButton", "wait 0.5", "tap MenuButton", "wait 1");

        Assert.True(SaveManager.HasSaveFile());
        Assert.True(Active("ContinueButton"));
    }

    [Fact]
    public void EncyclopediaAndHelpOpenOverThePauseMenu()
    {
        SkipTutorials();
        Run("scene Cards", "wait 1", "tap HamburgerButton", "wait 0.5", "tap EncyclopediaButton", "wait 0.5");
        Assert.True(Active("EncyclopediaManager"));
        // The encyclopedia replaces the pause buttons. Escape closes it and brings the buttons
        // back instead of leaving the pause menu.
        Assert.False(Active("PauseButtons"));

        Run("key Escape", "wait 0.5");
        Assert.False(Active("EncyclopediaManager"));
        Assert.True(Active("PauseButtons"));

        Run("tap HelpButton", "wait 0.5");
        Assert.True(Active("HelpText"));
        Run("tap HelpCloseButton", "wait 0.5");
        Assert.False(Active("HelpText"));
        Assert.True(Active("PauseButtons"));
        Assert.True(Game.PauseMenu.IsOpen);

        // Closing help leaves the menu open. A tap at this screen point then closes it.
        Run("tap 300,500", "wait 0.5");
        Assert.False(Game.PauseMenu.IsOpen);
    }

    [Fact]
    public void CardInfoButtonOpensTheEncyclopediaAtTheCardAndReturnsToTheGame()
    {
        SkipTutorials();
        // After 8 s the first card, id 100, is on the board. Its info button opens the
        // encyclopedia at that card and freezes time at scale 0 until the exit.
        string output = Run("scene Cards", "wait 8", "tap UpgradeCard(Clone)", "wait 0.5", "tap InfoButton", "wait 0.5");
        Assert.Contains("opening card with id 100 in enc", output);
        Assert.Equal(0f, Game.TimeManager.CurrentTimeScale);

        Run("tap EncExitButton", "wait 0.5");
        Assert.False(Active("EncyclopediaManager"));
        Assert.False(Game.PauseMenu.IsOpen);
        Assert.Equal(1f, Game.TimeManager.CurrentTimeScale);
    }

    [Fact]
    public void IntroTutorialWaitsForEachClickAndTheFirstBuild()
    {
        Run("scene Cards", "wait 1");
        Assert.Equal("Welcome! The planet needs your help. Click this text to go on.", Tutorial());
        // Time stands still at scale 0 while the intro tips are shown.
        Assert.Equal(0f, Game.TimeManager.CurrentTimeScale);

        // Three clicks clear the first intro tips. Building a card by picking the Industry sector,
        // a production coin and Confirm then brings up the next tip.
        Run("tap TutorialText", "wait 1", "tap TutorialText", "wait 1.5", "tap TutorialText", "wait 1");
        Assert.False(Active("TutorialText"));
        Run("tap IndustrySector", "wait 0.5", "tap ProductionCoin", "tap ConfirmButton", "wait 1");
        Assert.Equal("This is the Industry sector. It is building its first card.", Tutorial());

        Run("tap TutorialText", "wait 1", "tap TutorialText", "wait 1", "tap TutorialText", "wait 1");
        // After three more clicks the tutorial manager is gone, the intro is marked as seen and
        // time runs at 1. Reloading the scene shows no intro.
        Assert.False(Active("TutorialManager"));
        Assert.True(SaveManager.SeenTutorial.IntroPart);
        Assert.Equal(1f, Game.TimeManager.CurrentTimeScale);

        Run("scene Cards", "wait 1");
        Assert.False(Active("TutorialText"));
    }

    [Theory]
    [InlineData(905, "An event appeared! Pay its cost to solve it.")]
    [InlineData(Utility.HungerEventID, "Your people are starving! Keep enough production to feed them.")]
    public void FirstEventShowsItsTipOnce(int id, string tip)
    {
        SkipTutorials();
        SaveManager.SeenTutorial.Event = SaveManager.SeenTutorial.People = false;
        Run("scene Cards", "wait 1");
        Spawn("EventIdInput", id, "SpawnEventButton");
        Run("wait 1");
        Assert.Equal(tip, Tutorial());

        Run("tap TutorialText", "wait 1", "tap TutorialText", "wait 1");
        Assert.False(Active("TutorialText"));
        // Event 907 shows no tip after the 905 case, because its tip was already seen. After the
        // hunger case the ordinary event tip is still unseen, so it appears.
        Spawn("EventIdInput", 907, "SpawnEventButton");
        Run("wait 1");
        Assert.Equal(id == 905, !Active("TutorialText"));
        // The tip's first mask sits at the target position of the first event card in the area
        // that is not the hunger event.
        EventCard tipped = Find<EventArea>().Cards.First(c => c.Data.Id != Utility.HungerEventID);
        Assert.Equal(tipped.NextTargetPosition, Game.TutorialManager.EventParts[0].MaskPos);
    }

    [Fact]
    public void StarCardShowsTheWinTip()
    {
        SkipTutorials();
        SaveManager.SeenTutorial.Win = false;
        Run("scene Cards", "wait 1");
        // Card 109 is a star card. Its tip appears and the Win flag is set at once.
        Spawn("CardIdInput", 109, "SpawnCardButton");
        Run("wait 1");

        Assert.Equal("A star card! One more upgrade leads to victory.", Tutorial());
        Assert.True(SaveManager.SeenTutorial.Win);
    }

    [Theory]
    [InlineData(false, "This card is outside its sector zone, so it stopped working.")]
    [InlineData(true, "In hardcore mode a card outside its zone is lost.")]
    public void CardMovedOutOfItsZoneShowsTheDestroyTip(bool hardcore, string tip)
    {
        SkipTutorials();
        GameSettings.HardcoreModeOn = hardcore;
        SaveManager.SeenTutorial.Destroy = SaveManager.SeenTutorial.HCDestroy = false;
        // After 8 s the first card is on the board. Dragging it to that point takes it outside its
        // zone, and the tip wording depends on the mode.
        Run("scene Cards", "wait 8", "drag UpgradeCard(Clone) 1500,300", "wait 1");

        Assert.Equal(tip, Tutorial());
    }

    [Fact]
    public void HardcoreIntroIsShownInHardcoreMode()
    {
        SkipTutorials();
        SaveManager.SeenTutorial.HC = false;
        GameSettings.HardcoreModeOn = true;
        Run("scene Cards", "wait 1");

        // The hardcore intro has at least two parts, and each click moves on to the next.
        Assert.Equal("Hardcore mode: fewer coins and closer tipping points.", Tutorial());
        Run("tap TutorialText", "wait 1");
        Assert.Equal("Events come every round. Stay sharp!", Tutorial());
    }

    [Fact]
    public void NewCardNoticeOpensTheEncyclopediaAtTheCard()
    {
        SkipTutorials();
        Run("scene Cards", "wait 1");
        Spawn("CardIdInput", 101, "SpawnCardButton");
        // A first spawn of card 101 shows the new-card notice, and tapping the notice opens the
        // encyclopedia at 101.
        Assert.Equal("New card discovered!", Find<TextMeshPro>("NoticeText").text);

        string output = Run("tap NewCardNotification", "wait 0.5");
        Assert.Contains("opening card with id 101 in enc", output);
        Run("tap EncExitButton", "wait 3");
        Assert.False(Active("NewCardNotification"));

        // Card 101 is already discovered, so a second spawn shows no notice.
        Spawn("CardIdInput", 101, "SpawnCardButton");
        Assert.False(Active("NewCardNotification"));
    }
}
