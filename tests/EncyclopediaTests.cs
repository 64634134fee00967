/*
 * Opens the encyclopedia from the main menu with chosen cards and events marked as discovered in
 * SaveManager. It then checks the list of sector titles and entries, the general and card detail
 * texts, and the links between entries. Rows collects the texts of active objects with the given
 * names, and TapRow taps a list entry found by its text. Detail texts are compared exactly,
 * TextMeshPro tags for colours, sprites, sizes and links included.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EncyclopediaTests : GameTest
{
    private static string[] Rows(params string[] names)
    {
        // Inactive objects are skipped, so the result holds only the rows that are shown, in
        // hierarchy order.
        return SceneKit.Hierarchy().Where(go => names.Contains(go.name) && go.activeInHierarchy)
            .Select(go => go.GetComponent<TextMeshProUGUI>().text).ToArray();
    }

    private void Open(params int[] discovered)
    {
        SaveManager.DiscoveredCards.AddRange(discovered);
        Run("scene MainMenu", "tap EncyclopediaButton", "wait 1");
    }

    private void TapRow(string text)
    {
        // The :n suffix picks the nth object of that name counting from 1, hence the +1 on the
        // zero-based index; the 0.6-second wait lets the detail appear.
        Run($"tap EncItem(Clone):{Array.IndexOf(Rows("EncItem(Clone)"), text) + 1}", "wait 0.6");
    }

    private static string Text(string name)
    {
        return Find<TextMeshPro>(name).text;
    }

    [Fact]
    public void MenuOpensTheGeneralPageAndExitBringsTheMenuBack()
    {
        Open();
        MainMenuManager menu = Find<MainMenuManager>();
        // While the encyclopedia is open, the menu canvas is disabled and the Encyclopedia scene
        // holds its root object; the general page shows no card detail.
        Assert.False(menu.Canvas.enabled);
        Assert.Contains(SceneManager.GetSceneByName("Encyclopedia").GetRootGameObjects(), go => go.name == "Encyclopedia");
        Assert.StartsWith("Climate change\n\nBurning fuels puts greenhouse gases into the air.", Text("GeneralText"));
        Assert.Null(Commands.Find("EncDetail"));
        // No menu particles appear in four seconds while the encyclopedia is open; after exit the
        // menu canvas, its particles and a hidden loading icon come back.
        Run("wait 4");
        Assert.Null(Commands.Find("MenuParticle(Clone)"));

        Run("tap EncExitButton", "wait 1");

        Assert.Null(Commands.Find("EncyclopediaManager", false));
        Assert.True(menu.Canvas.enabled);
        Assert.False(menu.LoadingIcon.activeSelf);
        Assert.NotNull(Commands.Find("MenuParticle(Clone)"));
    }

    [Fact]
    public void ListGroupsDiscoveredCardsBySectorSortedByNameWithAStatusRowEach()
    {
        // With MaxTippingPointReached at 1, the General group lists two tipping point entries
        // after Climate change.
        SaveManager.MaxTippingPointReached = 1;
        // Every Ecosystems card plus 100, 101 and 102 is discovered, so Ecosystems reports all
        // cards found, Industry has 8 left, and People and Science have none.
        Open(Scenes.CardData.Sectors.First(s => s.Type == ESectorType.Ecosystems).Cards.Select(c => c.Id).Append(100).Append(101).Append(102).ToArray());

        Assert.Equal(new[]
        {
            "Industry", "Assembly Line", "Coal Power Plant", "Industry 20th century", "<#EB44A0>+</color> <#FFFFFF77>8 more cards to discover</color>",
            "Ecosystems", "Industrial Farming", "Living Landscapes", "Old-Growth Reserve", "Organic Farming", "Reforestation", "Rewilded Valleys",
            "Thriving Biosphere", "Wetland Restoration", "Wild Forest", "<#41A40B>+</color> <#FFFFFF77>All cards discovered</color>",
            "People", "<#C8B445>-</color> <#FFFFFF77>No cards discovered yet</color>",
            "Science", "<#6282E6>-</color> <#FFFFFF77>No cards discovered yet</color>",
            "General", "Climate change", "Tipping point 1: Ice", "Tipping point 2: Permafrost",
        }, Rows("EncTitle(Clone)", "EncItem(Clone)"));
        // Only the 15 entry rows are buttons; the sector titles and status rows are not.
        Assert.Equal(15, Find<EncFillContent>().GetComponentsInChildren<UnityEngine.UI.Button>().Length);
    }

    [Fact]
    public void TippingPointEntryListsItsEventsHidingUndiscoveredOnes()
    {
        // One event is discovered, so the tipping point page names it and shows the other one as
        // ??? in grey.
        SaveManager.DiscoveredEvents.Add(999);
        Open();

        TapRow("Tipping point 1: Ice");

        Assert.Equal("Tipping point 1: Ice\n\nWarmer air and seas melt glaciers and reefs suffer.\n\nEvents of this tipping point:\n"
            + "\t??? <#777777>not discovered yet</color>\n\tMelting Glaciers\n", Text("GeneralText"));
        Assert.Null(Commands.Find("EncDetail"));
    }

    [Theory]
    [InlineData("Assembly Line", "Cost:  2 <sprite=0> + 1 <sprite=1>\nBuild time:  8s\nBonus:  1 <sprite=0>\nLeads to:\n\t<link=\"104\">Recycling Plant</link>\n\t??? <#777777>not discovered yet</color>\n")]
    [InlineData("Coal Power Plant", "Cost:  2 <sprite=0>\nBuild time:  8s\nChanges the chance of:\n\tSmog Alert <size=+18><voffset=-0.1em><#FF0000>++</color></voffset></size>\n"
        + "\tMiners' Strike <size=+18><voffset=-0.1em><#FF0000>++</color></voffset></size>\nReplaced by:\n\t??? <#777777>not discovered yet</color>\n")]
    [InlineData("Shale Drilling", "Cost:  3 <sprite=0>\nBuild time:  10s\nEmissions when built:  10<sprite=3>\nChanges the chance of:\n\tFracking Quakes <size=+18><voffset=-0.1em><#FF0000>++</color></voffset></size>\n")]
    [InlineData("Equal Schools", "Cost:  1 <sprite=0> + 2 <sprite=1>\nBuild time:  8s\nChanges the chance of:\n\tWorker Protests <size=+18><voffset=-0.1em><#00FF00>-</color></voffset></size>\nLeads to:\n\t??? <#777777>not discovered yet</color>\n")]
    [InlineData("Gene Editing", "Cost:  1 <sprite=1> + 3 <sprite=2>\nBuild time:  10s\nBonus:  2 <sprite=1>\nChanges the chance of:\n\tPest Outbreak <size=+18><voffset=-0.1em><#00FF00>--</color></voffset></size>\n")]
    public void CardDetailShowsCostsBonusesEventsAndUpgrades(string card, string effects)
    {
        // A single set of discovered cards serves every row; targets that are not discovered
        // appear as ??? in grey.
        Open(101, 102, 103, 104, 303, 413);

        TapRow(card);

        Assert.Equal(effects, Text("EffectsText"));
        Assert.Null(Commands.Find("GeneralDetail"));
    }

    [Fact]
    public void StartingCardNamesItsSectorAndItsUpgradeLinkOpensTheFollowUp()
    {
        Open(100, 102);
        TapRow("Industry 20th century");
        // A starting card names its sector in the detail text before its description.
        Assert.Equal("Starting card of the Industry sector.\n\nOld factories that run on coal and oil. Productive and dirty.\n", Text("DetailText"));

        TextMeshPro effects = Find<TextMeshPro>("EffectsText");
        string[] lines = effects.text.Split('\n');
        float lineHeight = effects.textBounds.size.y / lines.Length;
        int line = Array.FindIndex(lines, l => l.Contains("<link=\"102\">"));
        Vector3 world = effects.transform.TransformPoint(new Vector3(1.5f * lineHeight, effects.textBounds.max.y - (line + 0.5f) * lineHeight));
        // The local point is turned into world space and then into screen space with the camera
        // that draws this text.
        Vector3 screen = SceneKit.CameraFor(effects.gameObject).WorldToScreenPoint(world);
        Run(string.Format(CultureInfo.InvariantCulture, "tap {0},{1}", screen.x, screen.y), "wait 0.6");

        Assert.Equal("Goods made step by step, faster than by hand.\n", Text("DetailText"));
        Assert.StartsWith("Cost:  2 <sprite=0> + 1 <sprite=1>", Text("EffectsText"));
        RectTransform row = Commands.Find("EncItem(Clone):1").GetComponent<RectTransform>();
        // Following the link scrolls the list so that the content's offset equals minus the first
        // entry's y, to two decimals.
        Assert.Equal(-row.anchoredPosition.y, Find<EncFillContent>().GetComponent<RectTransform>().anchoredPosition.y, 2);
    }
}
