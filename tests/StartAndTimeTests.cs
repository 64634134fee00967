/*
 * Checks how a game of the Cards scene starts and how its time controls drive rounds, using the
 * scripted commands and lookups of GameTest. BoardGameTest reads live state for the tests: the
 * GameManager, the industry sector, the current resources, texts, board cells and screen points.
 * Each test loads the scene, runs timed commands in order and asserts what the game shows between
 * them, so a changed wait can move a check across a round or build boundary.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// A game of the Cards scene as a returning player has it: the board, its grid and the text of
/// any object's child.
/// </summary>
public abstract class BoardGameTest : GameTest
{
    /// <summary>
    /// The manager is looked up again on every access, so each helper reads the one in the scene
    /// loaded at that moment.
    /// </summary>
    protected static GameManager Game => Find<GameManager>();

    protected static SectorCard Industry => Game.GetSectorByType(ESectorType.Industry);

    protected static Resources Stock => Game.Resources.GetCurrentResources();

    /// <summary>Starts a game and waits until the starting industry card has landed.</summary>
    protected void StartGame()
    {
        // Tutorials are skipped before the scene loads, so they are off when the game starts; the
        // 5 second wait covers the starting build, which the first test sees absent at 0.1 s and
        // present at 4.0 s.
        SkipTutorials();
        Run("scene Cards", "wait 5");
    }

    protected static string TextIn(string objectName, string child)
    {
        // Inactive children are searched too, and First throws if no text object has that name.
        return Commands.Find(objectName).GetComponentsInChildren<TMP_Text>(true).First(t => t.name == child).text;
    }

    protected static UpgradeCard CardAt(int x, int y)
    {
        return Game.BoardController.GetUpgradeCard(new Vector2Int(x, y));
    }

    /// <summary>The screen point of a board grid cell, as the drag command takes it.</summary>
    protected static string ScreenAt(int x, int y)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(Game.BoardController.GetPos(x, y));
        // Invariant culture keeps a dot as the decimal mark, so the comma only separates x from y,
        // as in "960.5,540.25".
        return screen.x.ToString(CultureInfo.InvariantCulture) + "," + screen.y.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>How grey the card is drawn: 0 in full colour, 0.7 outside its sector.</summary>
    protected static float Grey(UpgradeCard card)
    {
        GreyScaleGroup group = card.GetComponentInChildren<GreyScaleGroup>();
        // The grey amount is read from the group's private Mat field through reflection.
        Material shared = (Material)typeof(GreyScaleGroup).GetField("Mat", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(group);
        return shared.GetFloat(Shader.PropertyToID("_EffectAmount"));
    }

    protected static string[] Taps(string name, int count)
    {
        // For example Taps("X", 3) gives three "tap X" commands to pass to Run.
        return Enumerable.Repeat("tap " + name, count).ToArray();
    }
}

public class StartAndTimeTests : BoardGameTest
{
    [Fact]
    public void NewGameLaysOutTheBoardAndIndustryBuildsItsStartingCard()
    {
        SkipTutorials();
        Run("scene Cards", "wait 0.1");

        // With tutorials skipped the stock is 3, 2 and 2 at 0.1 s, and the HUD texts show the same
        // numbers.
        Assert.Equal(new Resources { Production = 3, People = 2, Science = 2 }, Stock);
        Assert.Equal(new[] { "3", "2", "2" }, new[] { "ProductionResource", "PeopleResource", "ScienceResource" }.Select(r => TextIn(r, "Amount")));
        Assert.Equal(4, Object.FindObjectsOfType<SectorCard>().Length);
        Assert.Equal("000", TextIn("RoundCounter", "Rounds"));
        // Events that share a threshold share one view, so views are counted against distinct
        // positive thresholds and not against events.
        int thresholds = Scenes.CardData.Events.Where(e => e.EmissionThreshold > 0).Select(e => e.EmissionThreshold).Distinct().Count();
        Assert.Equal(thresholds, Object.FindObjectsOfType<ThresholdView>().Length);
        Assert.Equal(Find<EventArea>().NumSlots, Object.FindObjectsOfType<SpriteRenderer>().Count(s => s.name.StartsWith("EventSlot")));
        // No card yet at 0.1 s; 3.9 s later cell (-6,-1) holds card 100 inside the industry
        // sector.
        Assert.Null(CardAt(-6, -1));

        Run("wait 3.9");
        UpgradeCard card = CardAt(-6, -1);
        Assert.Equal(100, card.Data.Id);
        Assert.True(Industry.IsCardInSector(card));
        Assert.Equal(new Resources { Production = 2 }, card.Data.UpgradeCostCurrent);
    }

    [Theory]
    [InlineData(false, false, 4, 2, 2, false)]
    [InlineData(false, true, 3, 2, 2, true)]
    [InlineData(true, false, 2, 1, 1, true)]
    public void StartingResourcesAndFirstBuildFollowTutorialAndMode(bool hardcore, bool tutorialSeen, int production, int people, int science, bool builds)
    {
        // Rows: neither flag gives 4, 2, 2 and no build; the intro already seen gives 3, 2, 2 and
        // a build; hardcore without the intro gives 2, 1, 1 and a build.
        GameSettings.HardcoreModeOn = hardcore;
        SaveManager.SeenTutorial.IntroPart = tutorialSeen;
        SaveManager.SeenTutorial.HC = true;
        Run("scene Cards", "wait 5");

        Assert.Equal(new Resources { Production = production, People = people, Science = science }, Stock);
        Assert.Equal(builds, CardAt(-6, -1) != null);
    }

    [Fact]
    public void TimeControlsStopPlayAndFastForwardTheRounds()
    {
        StartGame();
        float sectorTime = Industry.CurrentTime;

        // While stopped, 30 s pass with neither the round counter nor the sector timer moving.
        Run("tap StopButton", "wait 30");
        Assert.Equal("000", TextIn("RoundCounter", "Rounds"));
        Assert.Equal(sectorTime, Industry.CurrentTime);

        // Space after Play sets the scale to 0; the second Space resumes, and under fast forward
        // round 1 arrives between 4.9 s and 5.1 s.
        Run("tap PlayButton", "key Space");
        Assert.Equal(0f, Game.TimeManager.CurrentTimeScale);
        Run("key Space", "tap FastForwardButton", "wait 4.9");
        Assert.Equal("000", TextIn("RoundCounter", "Rounds"));
        Run("wait 0.2");
        Assert.Equal("001", TextIn("RoundCounter", "Rounds"));
        // After that first round production has gone from 3 to 4 and emissions read 5.
        Assert.Equal(new Resources { Production = 4, People = 2, Science = 2 }, Stock);
        Assert.Equal(5, Game.EmissionCard.CurrentEmissions);
    }

    [Theory]
    [InlineData("PlayButton", 1f)]
    [InlineData("FastForwardButton", 3f)]
    public void SpaceStopsAndResumesTheLastSpeed(string button, float scale)
    {
        StartGame();
        // Space pauses and then restores the speed picked before it: 1 after Play, 3 after fast
        // forward.
        Run("tap " + button, "key Space");
        Assert.Equal(0f, Game.TimeManager.CurrentTimeScale);

        Run("key Space");
        Assert.Equal(scale, Game.TimeManager.CurrentTimeScale);
    }

    /// <summary>
    /// Industry at starting speed 1.5 with cards of speed 1 and 1.5 makes 3.75 production and
    /// 8 + 12 emissions a round; a round is 30 game seconds, 20 s of play.
    /// </summary>
    [Fact]
    public void SectorProducesAtItsSpeedAndEmitsItsCardsEmissionsPerRound()
    {
        StartGame();
        Game.SpawnUpgradeCard(101);
        Assert.Equal(3.75f, Game.GetResourcePerSeason(EResource.Production));
        Assert.Equal(20, Game.GetEmissionsPerSeason());
        // The sector timer is zeroed so its cycle begins with the measurement.
        Industry.CurrentTime = 0;
        int production = Stock.Production;
        int emissions = Game.EmissionCard.CurrentEmissions;

        // 80 s of play at 20 s a round is four rounds, so the counter reads 004.
        Run("wait 80");

        Assert.Equal("004", TextIn("RoundCounter", "Rounds"));
        Assert.Equal(production + 14, Stock.Production);
        Assert.Equal(emissions + 74, Game.EmissionCard.CurrentEmissions);
    }
}
