/*
 * Exercises building and upgrading through the left info panel: taps on sectors, cards and coins,
 * a confirm, then checks on stock, prices, zone size and spawned cards. Coins tapped into the pay
 * dock leave the stock, so each test compares exact resource totals after each step. Build timers
 * are waited out with wait commands before the new card is inspected. Price rises are read back
 * from the card data's UpgradeCostCurrent. The last test saves and reloads to see that those rises
 * and the zone growth are kept.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildTests : BoardGameTest
{
    /// <summary>
    /// Reads the text of a named child under LeftInfoPanel.
    /// </summary>
    private static string PanelText(string child) => TextIn("LeftInfoPanel", child);

    /// <summary>
    /// True when Commands.Find locates the named object; tests use it to see whether a button,
    /// header or marker is shown.
    /// </summary>
    private static bool Active(string name) => Commands.Find(name) != null;

    private static void Give(int production, int people, int science)
    {
        // Adds the amounts through Resources.AddResources, passing the Industry transform as the
        // second argument.
        Game.Resources.AddResources(new Resources { Production = production, People = people, Science = science }, Industry.transform);
    }

    [Fact]
    public void TappingACardShowsItsInfoAndTappingAgainOrElsewhereClosesIt()
    {
        StartGame();

        // Each tap replaces the panel content, so the name and flavour texts follow whatever was
        // tapped last.
        Run("tap IndustrySector");
        Assert.Equal("Industry", PanelText("NameText"));
        Assert.True(Active("SectorTitle"));
        Assert.Contains("Emissions per round: 8", PanelText("FlavorText"));
        Run("tap UpgradeCard(Clone)");
        Assert.Equal("Industry 20th century", PanelText("NameText"));
        Assert.True(Active("InfoButton"));
        Run("tap RoundCounter");
        Assert.Equal("Round 0", PanelText("NameText"));
        Run("tap EmissionsCard");
        Assert.Contains("Next tipping point at 150", PanelText("FlavorText"));
        Run("tap ProductionResource");
        Assert.StartsWith("You have 3", PanelText("FlavorText"));
        // The debug panel spawns event 940 so that an event card exists to tap; its panel offers
        // Solve.
        Run("tap DebugToggleButton", "type EventIdInput 940", "tap SpawnEventButton", "wait 1", "tap EventCard(Clone)");
        Assert.Equal("Famine", PanelText("NameText"));
        Assert.Equal("Solve", PanelText("ConfirmLabel"));

        // Tapping the open event card again closes the panel, and so does tapping the empty cell
        // 0,-8 after opening a sector.
        Run("tap EventCard(Clone)");
        Assert.False(Game.LeftInfoPanel.IsOpen);
        Run("tap IndustrySector", "tap " + ScreenAt(0, -8));
        Assert.False(Game.LeftInfoPanel.IsOpen);
    }

    [Fact]
    public void BuildingFromASectorTakesTheExactCostAndAddsTheCard()
    {
        StartGame();

        // One coin doesn't cover the price, so no confirm button appears; the second coin
        // completes the price of 2 production.
        Run("tap IndustrySector", "tap UpgradeCardUI(Clone)", "tap ProductionCoin");
        Assert.False(Active("ConfirmButton"));
        Run("tap ProductionCoin");
        Assert.Equal("Create", PanelText("ConfirmLabel"));
        Run("tap ConfirmButton");
        Assert.False(Game.LeftInfoPanel.IsOpen);
        // Two production are spent from the starting stock, leaving 1, 2, 2; while the card is
        // being built GetPossibleUpgrades returns null.
        Assert.Equal(new Resources { Production = 1, People = 2, Science = 2 }, Stock);
        Assert.Null(Industry.GetPossibleUpgrades());

        // After 4.1 seconds card 100 stands at -5,-1 inside the sector, and its price has risen
        // from 2 to 3 production.
        Run("wait 4.1");
        Assert.Equal(100, CardAt(-5, -1).Data.Id);
        Assert.True(Industry.IsCardInSector(CardAt(-5, -1)));
        Assert.Equal(new Resources { Production = 3 }, Scenes.CardData.GetCardData(100).UpgradeCostCurrent);

        // One extra production lets the second offer be paid with 2 production and 1 people;
        // confirming raises MaxCards to 9 and adds cell -4,-3 to the area.
        Give(1, 0, 0);
        Run("tap IndustrySector", "tap UpgradeCardUI(Clone):2", "tap ProductionCoin", "tap ProductionCoin", "tap PeopleCoin");
        Assert.Equal("Increase", PanelText("ConfirmLabel"));
        Run("tap ConfirmButton");
        Assert.Equal(9, Industry.ActiveArea.MaxCards);
        Assert.True(Industry.ActiveArea.IsPlaceInArea(new Vector2Int(-4, -3)));
        Run("tap IndustrySector", "tap UpgradeCardUI(Clone):2");
        // Reopening the second offer shows its raised price of 3 production and 2 people, with an
        // empty science amount.
        Assert.Equal(new[] { "3", "2", "" }, new[] { "ProductionCoin", "PeopleCoin", "ScienceCoin" }.Select(c => TextIn(c, "Amount")));
    }

    [Fact]
    public void PayDockHoldsNoMoreThanTheCostAndGivesCoinsBack()
    {
        StartGame();

        // The third production tap and the science tap go beyond the price of 2 production and are
        // refused, so only 2 leave the stock.
        Run("tap IndustrySector", "tap UpgradeCardUI(Clone)", "tap ProductionCoin", "tap ProductionCoin", "tap ProductionCoin", "tap ScienceCoin");
        Assert.Equal(new Resources { Production = 1, People = 2, Science = 2 }, Stock);
        Assert.Equal(new Resources { Production = 2 }, Game.LeftInfoPanel.GetCurrentResources());

        // Switching to the second offer gives the two coins in the dock back before the people
        // coin is taken: 1 + 2 = 3 production.
        Run("tap UpgradeCardUI(Clone):2", "tap PeopleCoin");
        Assert.Equal(new Resources { Production = 3, People = 1, Science = 2 }, Stock);
        // Tapping the sector closes the panel and returns the people coin as well.
        Run("tap IndustrySector");
        Assert.Equal(new Resources { Production = 3, People = 2, Science = 2 }, Stock);

        Run("tap IndustrySector", "tap UpgradeCardUI(Clone)");
        Transform dial = Commands.Find("ProductionCoin").transform;
        Vector3 rest = dial.localPosition;
        // Holding a coin for 2 seconds and releasing it must leave the dial at its resting
        // position.
        Run("hold ProductionCoin 2", "wait 0.5");
        Assert.Equal(rest, dial.localPosition);
    }

    [Fact]
    public void SectorTakesNoLessThanThePriceAndRaisesItByHalfRoundingUp()
    {
        StartGame();
        UpgradeCardSO card = Scenes.CardData.GetCardData(100);

        // A payment of 1 production is below the price of 2, so nothing starts despite the extra
        // science, and the price stays 2.
        Industry.StartUpgrading(new Resources { Production = 1, Science = 5 }, 100);
        Assert.NotNull(Industry.GetPossibleUpgrades());
        Assert.Equal(new Resources { Production = 2 }, card.UpgradeCostCurrent);

        // 3 production covers the price of 2 and starts a build, so no upgrades are offered; the
        // price rises by half of 2 to 3.
        Industry.StartUpgrading(new Resources { Production = 3 }, 100);
        Assert.Null(Industry.GetPossibleUpgrades());
        Run("wait 4.1");
        // After the build another payment raises the price from 3 to 5, because half of 3 is
        // rounded up to 2.
        Industry.StartUpgrading(new Resources { Production = 3 }, 100);
        Assert.Equal(new Resources { Production = 5 }, card.UpgradeCostCurrent);
    }

    [Fact]
    public void ACardForAFullSectorLandsUnderItAndJoinsWhenTheZoneGrows()
    {
        StartGame();
        // Five more copies of card 100 fill the Industry zone, so its panel reports that no space
        // is left.
        for (int i = 0; i < 5; i++)
        {
            Game.SpawnUpgradeCard(100);
        }
        Run("wait 1", "tap IndustrySector", "tap UpgradeCardUI(Clone)");
        Assert.StartsWith("No space left in Industry", PanelText("NoSpaceText"));

        // The next card lands under the sector at -6,-3, outside the zone, where it is greyed to
        // 0.7 and not counted.
        Game.SpawnUpgradeCard(101);
        UpgradeCard outside = CardAt(-6, -3);
        Run("wait 0.5");
        Assert.Equal(101, outside.Data.Id);
        Assert.False(Industry.IsCardInSector(outside));
        Assert.Equal(0.7f, Grey(outside), 3);

        // Growing the zone pulls the waiting card in, removes its grey and adds it to the
        // production per season.
        Industry.StartUpgrading(new Resources { Production = 2, People = 1 }, SectorCard.ZoneIncreaseID);
        Run("wait 0.5");
        Assert.True(Industry.IsCardInSector(outside));
        Assert.Equal(0f, Grey(outside), 3);
        Assert.Equal(1.5f * 7.5f, Game.GetResourcePerSeason(EResource.Production));
    }

    [Fact]
    public void UpgradingSpawnsTheFollowUpAndAReplacedCardIsSwapped()
    {
        StartGame();
        // Tapping the card opens its panel; paying 2 production and confirming starts the upgrade,
        // and tapping the card again shows the Building header.
        Run("tap UpgradeCard(Clone)", "tap UpgradeCardUI(Clone)", "tap ProductionCoin", "tap ProductionCoin", "tap ConfirmButton", "tap UpgradeCard(Clone)");
        Assert.Equal("Building", PanelText("UpgradingHeader"));
        // Once the build ends the panel closes, card 101 stands at -5,-1, the first card's timer
        // is off and emissions per season are 20.
        Run("wait 5.4");
        Assert.False(Game.LeftInfoPanel.IsOpen);
        UpgradeCard coal = CardAt(-5, -1);
        Assert.Equal(101, coal.Data.Id);
        Assert.False(CardAt(-6, -1).TimerOn);
        Assert.Equal(20, Game.GetEmissionsPerSeason());

        Give(3, 0, 0);
        // The new card's upgrade is labelled Replace; paying 3 production and 2 science and
        // waiting 7.2 seconds puts 121 in its place.
        Run("wait 1", "tap UpgradeCard(Clone):2", "tap UpgradeCardUI(Clone)");
        Assert.Equal("Replace", PanelText("ConfirmLabel"));
        Run(Taps("ProductionCoin", 3).Concat(Taps("ScienceCoin", 2)).Append("tap ConfirmButton").Append("wait 7.2").ToArray());

        Assert.Equal(121, CardAt(-5, -1).Data.Id);
        // Compared with Unity's overloaded ==, a destroyed card equals null, so this shows the
        // replaced card is gone.
        Assert.True(coal == null);
        Assert.Equal(2, Industry.ActiveArea.GetCardsInArea().Count);
        // Two cards remain in the area and emissions per season fall to 8.
        Assert.Equal(8, Game.GetEmissionsPerSeason());

        Game.SpawnUpgradeCard(107);
        // An upgrade to 109 is started on card 107 at 109's current price; tapping the card
        // afterwards must show a Star object.
        CardAt(-4, -1).StartUpgrading(Scenes.CardData.GetCardData(109).UpgradeCostCurrent, 109);
        Run("wait 1", "tap " + ScreenAt(-4, -1));
        Assert.True(Active("Star"));
    }

    [Fact]
    public void ARandomUpgradeOffersItsHiddenTargetAtItsPriceAndSpawnsIt()
    {
        StartGame();
        Game.SpawnUpgradeCard(403);
        Give(5, 5, 5);
        UpgradeCard lab = CardAt(0, -1);
        UpgradeCardSO offer = lab.GetPossibleUpgrades().Single();
        // Card 403 offers a single upgrade that hides its target; the target is the one entry of
        // UpgradesTo whose price equals the offer's.
        UpgradeCardSO target = lab.Data.UpgradesTo.Select(Scenes.CardData.GetCardData).Single(c => c.UpgradeCostCurrent == offer.UpgradeCostCurrent);
        Resources cost = offer.UpgradeCostCurrent;

        Run("wait 1", "tap UpgradeCard(Clone):2", "wait 0.2");
        Assert.Equal("Random card", PanelText("UpgradeHeader"));
        // Pays exactly the offer's cost coin by coin, confirms and taps the card again; no
        // UpgradingHeader may be shown.
        Run(Taps("ProductionCoin", cost.Production).Concat(Taps("PeopleCoin", cost.People)).Concat(Taps("ScienceCoin", cost.Science))
            .Append("tap ConfirmButton").Append("tap UpgradeCard(Clone):2").ToArray());
        Assert.False(Active("UpgradingHeader"));
        // The wait is the target's UpgradeTime divided by 1.5 plus 0.2 seconds, formatted with the
        // invariant culture so the number uses a dot in any locale; an UpgradeTime of 9 gives wait
        // 6.2.
        Run("wait " + (target.UpgradeTime / 1.5f + 0.2f).ToString(CultureInfo.InvariantCulture));

        Assert.Equal(target.Id, CardAt(1, -1).Data.Id);
    }

    [Fact]
    public void ALoadedGameReplaysPriceRisesAndZoneGrowth()
    {
        StartGame();
        // Zone growth and a build of card 100 are started, and the starting card is moved out to
        // -6,-4, before focus is lost and the game is reloaded.
        Industry.StartUpgrading(new Resources { Production = 2, People = 1 }, SectorCard.ZoneIncreaseID);
        Industry.StartUpgrading(new Resources { Production = 2 }, 100);
        Game.BoardController.Remove(CardAt(-6, -1));
        Game.BoardController.AddToGrid(Find<UpgradeCard>(), Game.BoardController.GetPos(-6, -4));
        Resources stock = Stock;
        Run("focus false");

        GameManager.LoadFromSaveFile = true;
        Run("scene Cards", "wait 0.5");
        // After the reload the stock, MaxCards of 9 and the grey of the card outside the zone must
        // match what they were before.
        Assert.Equal(stock, Stock);
        Assert.Equal(9, Industry.ActiveArea.MaxCards);
        Assert.False(Industry.IsCardInSector(CardAt(-6, -4)));
        Assert.Equal(0.7f, Grey(CardAt(-6, -4)), 3);
        Run("wait 4.1");

        Assert.True(Industry.IsCardInSector(CardAt(-6, -1)));
        // Once the build has finished, both offers show their raised prices: card 100 at 3
        // production and the second offer at 3 production plus 2 people.
        Assert.Equal(new[] { new Resources { Production = 3 }, new Resources { Production = 3, People = 2 } }, Industry.GetPossibleUpgrades().Select(c => c.UpgradeCostCurrent));
    }
}
