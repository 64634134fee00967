/*
 * Tests event spawning, event drains, tipping points and hardcore emissions. Each run starts by
 * writing a save file and loading the Cards scene from it, at a chosen round with set resources,
 * emissions and cards. StartWithPool sets every event's InitialChance to 0 before loading, so only
 * the ids added afterwards can be drawn. Spawns counts "spawning event" in the output Run returns.
 * Under fast forward, a 7-second wait advances one round, as the spawn test asserts with
 * CurrentRound.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class EventTests : GameTest
{
    public EventTests()
    {
        SkipTutorials();
    }

    /// <summary>Continues a saved run at the start of the round with these resources and cards at (id, x, y).</summary>
    private GameManager StartAt(int round, Resources resources = default, int emissions = 0, params (int Id, int X, int Y)[] cards)
    {
        // Secs is the time at the start of the requested round, round times OneTimerTick; the
        // sectors get four empty entries, and events and price rises start empty.
        SaveManager.Save(new SaveFile
        {
            Resources = resources,
            Emissions = emissions,
            Events = new List<EventSaveData>(),
            Cards = cards.Select(c => new CardSaveData { CardId = c.Id, GridX = c.X, GridY = c.Y }).ToList(),
            Sectors = Enumerable.Range(0, 4).Select(_ => new SectorSaveData()).ToList(),
            UpgradeCardPriceIncreases = new List<UpgradeCardPriceIncrease>(),
            Secs = round * Scenes.InitData.OneTimerTick,
            HardcoreModeOn = GameSettings.HardcoreModeOn,
        });
        GameManager.LoadFromSaveFile = true;
        Run("scene Cards");
        return Find<GameManager>();
    }

    /// <summary>Continues at the round with only these events in the random pool, each with this chance.</summary>
    private GameManager StartWithPool(int round, float chance, params int[] ids)
    {
        foreach (EventCardSO data in Scenes.CardData.Events)
        {
            // Changed on the card data before loading, so the loaded game starts with no event
            // that can be drawn at random.
            data.InitialChance = 0;
        }
        GameManager gm = StartAt(round);
        foreach (int id in ids)
        {
            gm.AddEventToPool(id, chance);
        }
        return gm;
    }

    private static int Spawns(string output)
    {
        return Regex.Matches(output, "spawning event").Count;
    }

    private static Resources Held()
    {
        return Find<GameManager>().Resources.GetCurrentResources();
    }

    private static bool OnBoard(int id)
    {
        return Find<GameManager>().IsEventOnBoard(id);
    }

    private string SpawnEvent(int id)
    {
        // Opens the debug panel, spawns the event by id and closes the panel again, returning the
        // output of those commands.
        return Run("tap DebugToggleButton", "type EventIdInput " + id, "tap SpawnEventButton", "tap DebugToggleButton");
    }

    [Fact]
    public void EventDrainsEachRoundThenLeaves()
    {
        StartAt(0, new Resources { Production = 3, People = 2 });
        SpawnEvent(905);
        // Event 905 drains one people per round: after one round 2 becomes 1, and after the next
        // it is 0 and the event has left.
        Run("tap FastForwardButton", "wait 7");
        Assert.Equal(1, Held().People);
        Assert.True(OnBoard(905));

        Run("wait 7");
        Assert.Equal(new Resources { Production = 3, People = 0 }, Held());
        Assert.False(OnBoard(905));
    }

    [Theory]
    [InlineData(5, false, 0)]
    [InlineData(7, false, 0)]
    [InlineData(7, true, 1)]
    [InlineData(6, false, 1)]
    [InlineData(12, false, 2)]
    [InlineData(30, false, 3)]
    public void CertainEventsSpawnFromRoundSixUpToTheRoundsCap(int round, bool hardcore, int spawned)
    {
        // With chance 2 the pooled events are certain, so the count depends on round and mode:
        // rounds 5 and 7 spawn none, 6 spawns one, 12 two and 30 three, while hardcore at round 7
        // spawns one.
        GameSettings.HardcoreModeOn = hardcore;
        GameManager gm = StartWithPool(round, 2f, 901, 902, 903, 906);

        string output = Run("tap FastForwardButton", "wait 7");

        Assert.Equal(round + 1, gm.CurrentRound);
        Assert.Equal(spawned, Spawns(output));
    }

    [Fact]
    public void QuietRoundsRaiseTheChanceThroughTheBias()
    {
        // With bias 1 and a tiny chance, nothing spawns in the first quiet round, then exactly one
        // spawn follows within the next two rounds.
        Scenes.InitData.EventChanceBias = 1f;
        StartWithPool(6, 0.0001f, 907);

        Assert.Equal(0, Spawns(Run("tap FastForwardButton", "wait 7")));
        Assert.Equal(1, Spawns(Run("wait 14")));
        Assert.True(OnBoard(907));
    }

    [Fact]
    public void EventsOutsideTheirEmissionSpanOrWithoutChanceStayAwayDespiteTheBias()
    {
        Scenes.InitData.EventChanceBias = 1f;
        GameManager gm = StartWithPool(10, 2f, 911);
        // Adding 902 with +0.5 and then -0.5 brings its chance back to 0, so with 911 outside its
        // span no event spawns in three rounds, despite the bias.
        gm.AddEventToPool(902, 0.5f);
        gm.AddEventToPool(902, -0.5f);

        Assert.Equal(0, Spawns(Run("tap FastForwardButton", "wait 21")));
        Assert.Equal(2, gm.RoundsWithoutEvent);
        Assert.Equal(13, gm.CurrentRound);
    }

    [Theory]
    [InlineData(2, 3)]
    [InlineData(1, 2)]
    public void UnpaidDrainTriggersTheInsolvencyEffect(int people, int production)
    {
        // With 2 people both drains are paid and 3 production stay; with 1 people one drain goes
        // unpaid and production falls to 2.
        StartAt(0, new Resources { Production = 3, People = people });
        SpawnEvent(905);
        Run("tap FastForwardButton", "wait 14");

        Assert.Equal(new Resources { Production = production }, Held());
    }

    [Fact]
    public void CardsTargetedByAnEventAreEndangeredAndRemovedWhenItExpires()
    {
        StartAt(0, new Resources { Production = 5 }, 0, (101, -6, -1));
        SpawnEvent(902);
        UpgradeCard coal = Object.FindObjectsOfType<UpgradeCard>().Single(c => c.Data.Id == 101);
        // The targeted card shows its EndangeredWarning child, found even among inactive objects,
        // and is gone once the event has expired.
        Assert.True(coal.GetComponentsInChildren<SpriteRenderer>(true).Single(r => r.name == "EndangeredWarning").gameObject.activeSelf);

        Run("tap FastForwardButton", "wait 15");

        Assert.DoesNotContain(Object.FindObjectsOfType<UpgradeCard>(), c => c.Data.Id == 101);
    }

    [Fact]
    public void PeopleWithoutProductionStarve()
    {
        // One people with card 300 and no production: after a round the hunger event appears with
        // spawn type Hunger, and people stays at 1.
        StartAt(0, new Resources { People = 1 }, 0, (300, -3, -1));
        Run("tap FastForwardButton", "wait 8");

        EventCard hunger = Object.FindObjectsOfType<EventCard>().Single(e => e.Data.Id == Utility.HungerEventID);
        Assert.Equal(EEventSpawnType.Hunger, hunger.EventSpawnInfo.SpawnType);
        Assert.Equal(1, Held().People);
    }

    [Fact]
    public void UnpaidGameOverDrainLosesTheGame()
    {
        StartAt(0, new Resources { Production = 1 });
        SpawnEvent(953);
        // Event 953 with only 1 production goes unpaid, so the game shows "You lose" while the
        // event stays on the board.
        Run("tap FastForwardButton", "wait 18");

        Assert.Equal("You lose", Find<TMPro.TextMeshPro>("YouWinLose").text);
        Assert.True(OnBoard(953));
    }

    [Fact]
    public void PassingATippingPointStopsTimeUntilThePopupIsClosed()
    {
        // Starting at 149 emissions with card 100, a tipping point is passed within a round; the
        // time scale is 0 until the popup closes, then fast forward resumes and event 950 or 999
        // appears.
        GameManager gm = StartAt(0, default, 149, (100, -6, -1));
        Run("tap FastForwardButton", "wait 5");

        Assert.Equal(0f, gm.TimeManager.CurrentTimeScale);
        Assert.Equal("Emissions passed the first tipping point. The ice begins to melt.", Find<TMPro.TextMeshPro>("TippingPointText").text);
        Run("tap TippingPointCloseButton", "wait 1");

        Assert.True(OnBoard(950) || OnBoard(999));
        Assert.Equal(Scenes.InitData.FastForwardSpeedup, gm.TimeManager.CurrentTimeScale);
    }

    [Fact]
    public void TippingPointInfoOpensItsEncyclopediaEntry()
    {
        GameManager gm = StartAt(0, default, 149, (100, -6, -1));
        Run("tap FastForwardButton", "wait 5", "tap TippingPointInfoButton", "wait 1");

        Assert.NotNull(Find<EncyclopediaManager>());
        Run("tap EncExitButton", "wait 1");
        Assert.Null(Commands.Find("EncyclopediaManager"));
        Assert.NotNull(Commands.Find("TippingPointPopup"));
    }

    [Theory]
    [InlineData(150, false, 0)]
    [InlineData(151, false, 1)]
    [InlineData(520, false, 3)]
    [InlineData(130, true, 1)]
    [InlineData(1000, false, 5)]
    public void TippingPointsAreReachedAboveTheirScaledLimitsAndStayReachedInTheSave(int emissions, bool hardcore, int reached)
    {
        GameSettings.HardcoreModeOn = hardcore;
        GameManager gm = StartAt(0);
        gm.AddEmissions(emissions, Vector3.zero);
        Run("wait 1");

        Assert.Equal(reached, gm.EmissionCard.GetLastTippingPoint());
        Assert.Equal(reached > 0, Commands.Find("TippingPointPopup") != null);
        Assert.Equal(System.Math.Max(0, reached - 1), SaveManager.MaxTippingPointReached);
        gm.Save();
        GameManager.LoadFromSaveFile = true;
        Run("scene Cards", "wait 0.1");
        Assert.Equal(reached, Find<GameManager>().EmissionCard.GetLastTippingPoint());
    }

    [Fact]
    public void HardcoreKeepsTheHighestEmissionsAndLowersThemEachRound()
    {
        GameSettings.HardcoreModeOn = true;
        GameManager gm = StartAt(0);
        gm.AddEmissions(100, Vector3.zero);
        gm.AddEmissions(-60, Vector3.zero);
        // The high level keeps 100 after emissions drop by 60, then falls by
        // RemoveMaxEmissionPerRound after one round.
        Assert.Equal(100, gm.EmissionCard.CurrentEmissionsHighLevel);

        Run("tap FastForwardButton", "wait 7");
        Assert.Equal(100 - Scenes.InitData.RemoveMaxEmissionPerRound, gm.EmissionCard.CurrentEmissionsHighLevel);
    }

    [Theory]
    [InlineData(905, 2, 2, 0, 1)]
    [InlineData(907, 1, 3, 1, 0)]
    public void PayingTheExactCostSolvesTheEvent(int id, int people, int production, int science, int crises)
    {
        StartAt(0, new Resources { People = 2 });
        SpawnEvent(id);
        Run("tap StopButton", "tap EventCard(Clone)", "wait 0.5");
        // One coin short of the cost shows no confirm button; the next two taps give one coin more
        // than needed, and the dock takes no more than the cost.
        for (int i = 1; i < people; i++)
        {
            Run("tap PeopleCoin");
        }
        Assert.Null(Commands.Find("ConfirmButton"));

        Run("tap PeopleCoin", "tap PeopleCoin", "tap ConfirmButton", "wait 1");

        Assert.False(OnBoard(id));
        // Paying 2 people for 905 leaves 2 production and counts one crisis mitigated; paying 1
        // people for 907 leaves 3 production and 1 science, with no crisis counted.
        Assert.Equal(new Resources { Production = production, People = 2 - people, Science = science }, Held());
        Assert.Equal(crises, SaveManager.NumCrisesMitigated);
    }
}
