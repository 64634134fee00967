/*
 * Drives the board through scripted input and direct grid calls, then checks where upgrade cards
 * end up, whether Industry counts them, the production they yield and how grey they are drawn.
 * Each test starts with StartGame, and the Run script commands (wait, drag, tap, focus, scene)
 * advance time and feed input, so assertions after a Run see the settled state. The (column, row)
 * pairs passed to CardAt, ScreenAt and GetPos name grid cells.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests : BoardGameTest
{
    [Fact]
    public void DraggingACardOutOfItsZoneStopsItCountingAndBackInRestoresIt()
    {
        StartGame();
        // Cleared so the destroy tutorial shows when the card leaves its zone, as asserted after
        // the drag.
        SaveManager.SeenTutorial.Destroy = false;
        UpgradeCard card = CardAt(-6, -1);

        // The one-second wait lets the board settle before the drag; cell -6,-4 lies outside the
        // sector, so the card stops counting.
        Run("wait 1", "drag UpgradeCard(Clone) " + ScreenAt(-6, -4), "wait 0.5");

        Assert.Same(card, CardAt(-6, -4));
        Assert.Null(CardAt(-6, -1));
        Assert.False(Industry.IsCardInSector(card));
        // With its only card out of the sector, production per season drops to 0 and the card is
        // greyed to 0.7.
        Assert.Equal(0f, Game.GetResourcePerSeason(EResource.Production));
        Assert.Equal(0.7f, Grey(card), 3);
        Assert.True(Game.TutorialManager.DestroyParts[0].Text.gameObject.activeSelf);

        // The two taps step through the tutorial text before the card is dragged back into the
        // zone at -4,-2.
        Run("tap TutorialText", "wait 0.5", "tap TutorialText", "wait 0.5", "drag UpgradeCard(Clone) " + ScreenAt(-4, -2), "wait 0.5");

        Assert.Same(card, CardAt(-4, -2));
        Assert.True(Industry.IsCardInSector(card));
        // Back in the zone the card yields 1.5 production per season again and loses its grey.
        Assert.Equal(1.5f, Game.GetResourcePerSeason(EResource.Production));
        Assert.Equal(0f, Grey(card), 3);
        // The Emissions label must return to the sector's primary colour; the summed difference of
        // the red, green and blue channels must be 0 to three decimals, with alpha ignored.
        Color scheme = Game.ColorSchemes.GetScheme(ESectorType.Industry, 0).PrimaryColor;
        Color text = card.GetComponentsInChildren<TMPro.TextMeshPro>().First(t => t.name == "Emissions").color;
        Assert.Equal(0, Mathf.Abs(scheme.r - text.r) + Mathf.Abs(scheme.g - text.g) + Mathf.Abs(scheme.b - text.b), 3);
    }

    [Fact]
    public void DroppingOnAnotherCardPushesItToTheFreeSlot()
    {
        StartGame();
        Game.SpawnUpgradeCard(101);
        UpgradeCard first = CardAt(-6, -1);
        UpgradeCard second = CardAt(-5, -1);

        // Dropping the first card onto its neighbour swaps them: the dropped card takes the cell,
        // and the pushed one moves to the vacated cell, snapped to that cell's world position.
        Run("wait 1", "drag UpgradeCard(Clone) " + ScreenAt(-5, -1), "wait 0.5");

        Assert.Same(first, CardAt(-5, -1));
        Assert.Same(second, CardAt(-6, -1));
        Assert.Equal(Game.BoardController.GetPos(-6, -1), second.transform.position);
        Assert.True(Industry.IsCardInSector(first) && Industry.IsCardInSector(second));

        // Pushing the card away again leaves its cell empty.
        Game.BoardController.PushCardAway(second);
        Assert.Null(CardAt(-6, -1));
    }

    [Fact]
    public void AFixedCardStaysAndTheDroppedCardTakesTheFreeSlot()
    {
        StartGame();
        Game.SpawnUpgradeCard(101);
        UpgradeCard first = CardAt(-6, -1);
        UpgradeCard second = CardAt(-5, -1);
        // A card that can't be dragged can't be pushed either, so AddToGrid sends the incoming
        // card to the free cell -6,-1 instead of the one it aimed at.
        second.IsDraggable = false;
        Game.BoardController.Remove(first);

        Game.BoardController.AddToGrid(first, Game.BoardController.GetPos(-5, -1));

        Assert.Same(second, CardAt(-5, -1));
        Assert.Same(first, CardAt(-6, -1));
    }

    /// <summary>
    /// World points from each stretch of GetCoords: outside the sectors on both sides, inside the
    /// four sectors, in the gap before a sector, and above the card rows.
    /// </summary>
    [Theory]
    [InlineData(-1556f, -696f, -8, -3)]
    [InlineData(-808f, -928f, -4, -4)]
    [InlineData(-232f, -696f, -1, -3)]
    [InlineData(-100f, -696f, 0, -3)]
    [InlineData(500f, -696f, 3, -3)]
    [InlineData(1300f, -696f, 7, -3)]
    [InlineData(-1556f, 300f, -8, -1)]
    public void DropPointSnapsToTheGridCell(float x, float y, int column, int row)
    {
        StartGame();
        UpgradeCard card = CardAt(-6, -1);
        // Removing the card first frees its cell, so each drop point lands on a board holding one
        // card fewer.
        Game.BoardController.Remove(card);

        // AddToGrid returns the snapped world position, which must equal GetPos of the expected
        // cell; for example, -1556,-696 lands at column -8, row -3.
        Vector3 landed = Game.BoardController.AddToGrid(card, new Vector3(x, y));

        Assert.Same(card, CardAt(column, row));
        Assert.Equal(Game.BoardController.GetPos(column, row), landed);
    }

    [Fact]
    public void ACardDroppedInAnotherSectorsZoneGoesToTheNearestAllowedCell()
    {
        StartGame();

        // The drop at -3,-1 is refused; the card stays in Industry at -4,-1 and nothing is left at
        // -3,-1.
        Run("wait 1", "drag UpgradeCard(Clone) " + ScreenAt(-3, -1), "wait 0.5");

        UpgradeCard card = CardAt(-4, -1);
        Assert.Equal(100, card.Data.Id);
        Assert.True(Industry.IsCardInSector(card));
        Assert.Null(CardAt(-3, -1));
    }

    [Fact]
    public void ACardHeldInADragIsKeptWhenTheGameSaves()
    {
        StartGame();
        Vector3 start = Camera.main.WorldToScreenPoint(CardAt(-6, -1).transform.position);
        Run("wait 1");
        // Moving the pressed mouse 5 pixels down per frame for 16 frames starts a drag that is
        // still held when focus is lost.
        for (int i = 0; i <= 15; i++)
        {
            Input.SimulateMouse(start + Vector3.down * (5 * i), true);
            Commands.Frames(1);
        }
        Assert.True(Game.BoardController.DragInProgress);

        Run("focus false");
        // The Cards scene is then reloaded from the save file, and the card held in the drag must
        // exist again.
        GameManager.LoadFromSaveFile = true;
        Run("scene Cards", "wait 0.1");

        Assert.Contains(Object.FindObjectsOfType<UpgradeCard>(), c => c.Data.Id == 100);
    }
}
