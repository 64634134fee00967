/*
 * Tests the in-game debug panel: spawning cards and events by typed id, adding resources,
 * reporting errors for bad or empty ids, and the achievements overlay. The constructor loads the
 * Cards scene with tutorials skipped, so each test starts on a running board.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class DebugPanelTests : GameTest
{
    public DebugPanelTests()
    {
        SkipTutorials();
        Run("scene Cards", "wait 1");
    }

    [Fact]
    public void PanelSpawnsCardsAndEventsAndAddsResources()
    {
        GameManager gm = Find<GameManager>();
        Resources before = gm.Resources.GetCurrentResources();
        Run("tap DebugToggleButton");
        Assert.NotNull(Commands.Find("DebugPanel"));

        // AddResourcesButton must add 10 of each resource to the amounts held before the panel was
        // used.
        Run("type CardIdInput 101", "tap SpawnCardButton", "type EventIdInput 954", "tap SpawnEventButton", "tap AddResourcesButton", "wait 1");
        Assert.True(gm.IsCardOnBoard(101));
        Assert.True(gm.IsEventOnBoard(954));
        Assert.Equal(before + new Resources { Production = 10, People = 10, Science = 10 }, gm.Resources.GetCurrentResources());

        Run("tap DebugToggleButton");
        Assert.Null(Commands.Find("DebugPanel"));
    }

    [Theory]
    [InlineData("CardIdInput", "SpawnCardButton", "5", "ERROR: Invalid card id!")]
    [InlineData("EventIdInput", "SpawnEventButton", "5", "ERROR: Invalid event id!")]
    [InlineData("CardIdInput", "SpawnCardButton", "", "ERROR: System.FormatException")]
    public void UnknownOrEmptyIdReportsAnErrorAndSpawnsNothing(string input, string button, string id, string error)
    {
        // Counting CardBase objects before and after shows that a failed spawn leaves the board
        // unchanged; the error text is looked for in the output Run returns.
        int cards = Object.FindObjectsOfType<CardBase>().Length;
        string output = Run("tap DebugToggleButton", $"type {input} {id}", "tap " + button, "wait 1");

        Assert.Contains(error, output);
        Assert.Equal(cards, Object.FindObjectsOfType<CardBase>().Length);
    }

    [Fact]
    public void AchievementsOverlayShowsTheDiscoveryForAWhile()
    {
        DebugAchievementsCanvas overlay = Find<DebugAchievementsCanvas>();
        // After ten seconds the overlay is hidden; spawning a card shows it with an "Incremented
        // achievement" message, and four seconds later it is hidden again.
        Run("wait 10");
        Assert.Equal(0, overlay.CanvasGroup.alpha);

        Run("tap DebugToggleButton", "type CardIdInput 101", "tap SpawnCardButton", "wait 0.5");
        Assert.Equal(1, overlay.CanvasGroup.alpha);
        Assert.StartsWith("Incremented achievement ", overlay.DebugText.text);

        Run("wait 4");
        Assert.Equal(0, overlay.CanvasGroup.alpha);
    }
}
