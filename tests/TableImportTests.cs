/*
 * Checks the import of spreadsheet rows into card assets: cost cells such as "2I+S", effect cells,
 * event chance lists, enum names, gathering a sector's cards and the colour sheet. The Error
 * helper swaps the process-wide Console.Out to capture the first "ERROR:" line an import step
 * logs. Because that writer is shared, the assembly attribute turns off parallel test runs, which
 * would mix other tests' output into the capture. Each test builds fresh ScriptableObject
 * instances and loads them from response data objects, so no test depends on another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TableImportTests
{
    [Fact]
    public void CardRowFillsCostsChancesAndFollowUps()
    {
        UpgradeCardSO card = ScriptableObject.CreateInstance<UpgradeCardSO>();
        // Traced cells: "2I+S" gives 2 production and 1 science, a letter without a number
        // counting 1; "8+9" gives [8, 9]; "901+25%,902-10%" gives two entries split at the comma,
        // with chances 0.25 and -0.1.
        card.LoadFromResponseData(new CardResponseData
        {
            ID = 7, Key = "mill", Sector = "Industry", Rarity = "Win", UpgradeCost = "2I+S", UpgradeTime = "3",
            UpgradesTo = "8+9", EventChances = "901+25%,902-10%", OnDestroyEvents = "903",
        });

        // The name key is "card_name/" followed by the row's Key.
        Assert.Equal("card_name/mill", card.NameLocKey);
        Assert.Equal(new Resources { Production = 2, Science = 1 }, card.UpgradeCostBase);
        Assert.Equal(new[] { 8, 9 }, card.UpgradesTo);
        Assert.Equal(ERarity.Win, card.Rarity);
        // Chances are compared to 3 decimal places, since the percent becomes a float.
        Assert.Equal(0.25f, card.EventChancesOnCreated[0].Chance, 3);
        Assert.Equal(-0.1f, card.EventChancesOnCreated[1].Chance, 3);
        Assert.Equal(new[] { 903 }, card.OnDestroyedEvents);
    }

    /// <summary>Runs the import step and returns the error it logged, or "" for none.</summary>
    private static string Error(Action import)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            import();
        }
        finally
        {
            // Restoring in finally keeps the console redirected only for the step, even when the
            // import throws.
            Console.SetOut(console);
        }
        // Takes the text after "ERROR: " up to the first newline or dot; with no match the group
        // value is "", so a clean step returns "".
        return Regex.Match(log.ToString(), "ERROR: ([^\n.]*)").Groups[1].Value;
    }

    private static string Describe(CardSpecialEffect effect)
    {
        // A null effect shows as "none" and null target ids as "[]"; the "N" format writes
        // resources as in "I1 P1 S0".
        return effect == null ? "none" : $"{effect.Type} {effect.TargetResource.ToString("N")}[{string.Join("+", effect.TargetCardID ?? new int[0])}] {effect.Amount}";
    }

    [Theory]
    [InlineData("", 0, 0, 0, "")]
    [InlineData("S", 0, 0, 1, "")]
    [InlineData("2I+3P", 2, 3, 0, "")]
    [InlineData("xI+1S", 0, 0, 1, "Unrecognized number in cost:xI")]
    [InlineData("2X+1S", 0, 0, 1, "Unrecognized letter in cost:2X")]
    public void CostCellBecomesResources(string cell, int production, int people, int science, string error)
    {
        // Cost starts at default so the equality check below still has a value if the parse never
        // assigns it.
        Resources cost = default;

        // An unreadable part such as "xI" or "2X" is logged and skipped while "1S" is still
        // counted; an empty cell gives zero with no error.
        Assert.Equal(error, Error(() => cost = UpgradeCardSO.ParseResource(cell)));
        Assert.Equal(new Resources { Production = production, People = people, Science = science }, cost);
    }

    [Theory]
    [InlineData("AddCard(4+5)", "AddCard I0 P0 S0 [4+5] 0", "")]
    [InlineData("RemoveCard(7)", "RemoveCard I0 P0 S0 [7] 0", "")]
    [InlineData("RemoveResource(1I+1P)", "RemoveResource I1 P1 S0 [] 0", "")]
    [InlineData("AddEmissions(-10)", "AddEmissions I0 P0 S0 [] -10", "")]
    [InlineData(" GameOver ", "GameOver I0 P0 S0 [] 0", "")]
    [InlineData("Explode(3)", "none", "Unknown eeffect name:Explode")]
    [InlineData("AddEmissions(ten)", "none", "Could not parse effect:AddEmissions(ten)")]
    [InlineData("later", "none", "could not parse effect:later")]
    public void EffectCellBecomesOneEffect(string cell, string effect, string error)
    {
        List<CardSpecialEffect> effects = new List<CardSpecialEffect>();

        // Parsed effects are appended to the list; cells that fail are logged and add nothing, so
        // the first entry is the only one checked.
        Assert.Equal(error, Error(() => UpgradeCardSO.ParseEffect(cell, effects, 1)));
        Assert.Equal(effect, Describe(effects.Count == 0 ? null : effects[0]));
    }

    [Fact]
    public void EventRowFillsEffectsSolutionAndSpan()
    {
        EventCardSO card = ScriptableObject.CreateInstance<EventCardSO>();
        // The empty after-solved cell becomes an effect of type None rather than null, as the
        // Describe check below shows.
        card.LoadFromResponseData(new EventResponseData
        {
            ID = 954, Key = "heat", Category = "Disaster", Rarity = "Rare", EffectTime = 60, Repetitions = 2,
            Effect_every_round = "RemoveResource(1I+1P)", Effect_after_expired = "GameOver", Effect_after_solved = "",
            Effect_insolvency = "AddEmissions(20)", Solution = "8I+5S", EmissionThreshold = 900, EmissionsSpan = "100-9999",
            InitialChance = 0.1f, ChanceStarts = 3, Repeatable = true,
        });

        Assert.Equal("card_name/heat", card.NameLocKey);
        Assert.Equal(EEventSubSector.Disaster, card.EventSubsector);
        Assert.Equal(ERarity.Rare, card.Rarity);
        Assert.Equal("RemoveResource I1 P1 S0 [] 0", Describe(card.EffectsEveryRound));
        Assert.True(card.IsGameOver());
        Assert.Equal("None I0 P0 S0 [] 0", Describe(card.EffectAfterSolved));
        Assert.Equal(20, card.EffectInsolvency.Amount);
        Assert.Equal(new Resources { Production = 8, Science = 5 }, card.EventSolutions);
        // A threshold of 900 links the event to a threshold; the span "100-9999" includes both
        // ends, so 100 and 9999 are in and 99 is out.
        Assert.True(card.IsConnectedToThreshold);
        Assert.True(card.IsEventInEmissionSpan(100) && card.IsEventInEmissionSpan(9999) && !card.IsEventInEmissionSpan(99));
        // The tuple compares duration, repetitions, start season and the repeat flag in one
        // assertion.
        Assert.Equal((60, 2, 3, true), (card.Duration, card.Repetition, card.ChanceStartSeason, card.Repeatable));
    }

    [Fact]
    public void UnknownNamesAreLoggedAndLeaveTheCardAsItWas()
    {
        UpgradeCardSO card = ScriptableObject.CreateInstance<UpgradeCardSO>();
        // The first load sets Science, Rare and Robotics; each later load with a bad name logs it,
        // and the checks below show those three fields keep the first load's values.
        card.LoadFromResponseData(new CardResponseData { ID = 1, Key = "a", Sector = "Science", Rarity = "Rare", Category = "Robotics" });

        Assert.Equal("Unknown rarity name:Shiny", Error(() => card.LoadFromResponseData(new CardResponseData { ID = 2, Key = "b", Sector = "Science", Rarity = "Shiny" })));
        Assert.Equal("Unknown sector name:Space", Error(() => card.LoadFromResponseData(new CardResponseData { ID = 3, Key = "c", Sector = "Space", Rarity = "Rare" })));
        // A category cell joins names with "+", so one unknown name fails the whole cell.
        Assert.Equal("Unknown subsector name:Robotics+Magic", Error(() => card.LoadFromResponseData(new CardResponseData { ID = 4, Key = "d", Sector = "Science", Category = "Robotics+Magic" })));
        Assert.Equal((ESectorType.Science, ERarity.Rare), (card.SectorType, card.Rarity));
        Assert.Equal(new[] { ECategory.Robotics }, card.Categories);

        EventCardSO ev = ScriptableObject.CreateInstance<EventCardSO>();
        Assert.Equal("Unknown event category:Meteor", Error(() => ev.LoadFromResponseData(new EventResponseData { ID = 5, Key = "e", Category = "Meteor", Rarity = "Common", EmissionsSpan = "0-10" })));
    }

    [Theory]
    [InlineData("905", 1)]
    [InlineData("901+5%,x+5%", 1)]
    public void BadEventChanceIsLogged(string cell, int entries)
    {
        UpgradeCardSO card = ScriptableObject.CreateInstance<UpgradeCardSO>();

        Assert.Equal("Bad events format:" + cell, Error(() => card.LoadFromResponseData(new CardResponseData { ID = 6, Key = "f", EventChances = cell })));
        Assert.Equal(entries, card.EventChancesOnCreated.Length);
    }

    [Fact]
    public void SectorTakesItsOwnCardsOnce()
    {
        CardDataManagerSO data = ScriptableObject.CreateInstance<CardDataManagerSO>();
        // Builds a card with only an id, key and sector filled.
        UpgradeCardSO Card(int id, string sector)
        {
            UpgradeCardSO card = ScriptableObject.CreateInstance<UpgradeCardSO>();
            card.LoadFromResponseData(new CardResponseData { ID = id, Key = "k" + id, Sector = sector });
            return card;
        }
        // The data holds an Industry card and a duplicate 300, and the sector starts holding a
        // leftover 399.
        data.Cards = new[] { Card(300, "People"), Card(100, "Industry"), Card(301, "People"), Card(300, "People") };
        SectorCardSO sector = ScriptableObject.CreateInstance<SectorCardSO>();
        sector.Type = ESectorType.People;
        sector.CardData = data;
        sector.Cards = new List<UpgradeCardSO> { Card(399, "People") };

        // The list is replaced: 399 goes, the Industry card is filtered out and the second 300 is
        // dropped, leaving 300 and 301 in data order.
        sector.GetNewCards();

        Assert.Equal(new[] { 300, 301 }, sector.Cards.ConvertAll(card => card.Id));
        // Assert.Same shows the sector keeps the very instance from the data and not a copy.
        Assert.Same(data.Cards[0], sector.Cards[0]);
    }

    [Fact]
    public void ColourSheetGivesFiveSchemesPerSector()
    {
        ColorSchemes colors = ScriptableObject.CreateInstance<ColorSchemes>();
        // The sheet is parsed into schemes fetched by sector and an index from 0 to 4.
        colors.ParseSheet();

        ColorScheme first = colors.GetScheme(ESectorType.Industry, 0);
        Assert.Equal("FE32D5", ColorUtility.ToHtmlStringRGB(first.PrimaryColor));
        Assert.Equal("FF9BEA", ColorUtility.ToHtmlStringRGB(first.IllustrationTint));
        // Background detail alphas are compared to 3 decimal places.
        Assert.Equal(0.3f, first.BackgroundDetail1.a, 3);
        Assert.Equal(0.2f, first.BackgroundDetail2.a, 3);
        Assert.Equal("464FFF", ColorUtility.ToHtmlStringRGB(colors.GetScheme(ESectorType.Science, 0).PrimaryColor));
        Assert.Equal("FC8807", ColorUtility.ToHtmlStringRGB(colors.GetScheme(ESectorType.People, 0).PrimaryColor));
        Assert.Equal("1F714D", ColorUtility.ToHtmlStringRGB(colors.GetScheme(ESectorType.Ecosystems, 4).BackgroundDetail2));
    }
}
