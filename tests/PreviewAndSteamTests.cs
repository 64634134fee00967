/*
 * Checks the card and event preview scenes and the Steam bridge when no Steam client is running.
 * The preview test works out where each card should be laid out and compares that with the actual
 * positions and the printed card data. The Steam test swaps the console for its own log so it can
 * count messages.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PreviewAndSteamTests : GameTest
{
    [Theory]
    [InlineData("CardPreview", false, "Industry 20th century")]
    [InlineData("CardPreviewCs", false, "Průmysl 20. století")]
    [InlineData("EventPreview", true, "Smog Alert")]
    [InlineData("EventPreviewCs", true, "Smogová výstraha")]
    public void PreviewLaysOutEveryCardInRowsOf25(string scene, bool events, string name)
    {
        string shown = Run("scene " + scene, "wait 1", "show CardPreview");

        Transform preview = Find<TestCardPreviewManager>().transform;
        Transform[] laid = Enumerable.Range(0, preview.childCount).Select(preview.GetChild).Where(t => t.gameObject.activeSelf).ToArray();
        Assert.Equal(events ? Scenes.CardData.Events.Length : Scenes.CardData.Cards.Length, laid.Length);
        // Event cards get 18 extra units across and 15 down. For example, index 26 lies at column
        // 26 % 25 = 1 and row 26 / 25 = 1, at (gapX, −gapY).
        float gapX = Utility.CardWidth + Utility.GridPadding + (events ? 18 : 0);
        float gapY = Utility.CardHeight + Utility.GridPadding + (events ? 15 : 0);
        for (int i = 0; i < laid.Length; i++)
        {
            Assert.Equal(new Vector3(i % 25 * gapX, -(i / 25) * gapY, 0), laid[i].position);
        }
        Assert.Contains("  Name: " + name + "\n", shown);
        Assert.DoesNotContain("ERROR", shown);
    }

    [Fact]
    public void DragPansThePreviewCamera()
    {
        Run("scene CardPreview", "wait 0.1");
        Vector3 start = Camera.main.transform.position;

        // The pointer moves 200 left and 100 up on screen, and the camera is expected to move the
        // other way in both axes.
        Run("drag 960,540 760,640");

        Vector3 moved = Camera.main.transform.position - start;
        Assert.True(moved.x > 0 && moved.y < 0, "camera moved by " + moved);
    }

    [Fact]
    public void SteamBridgeRefusesWithoutASteamClient()
    {
        // This log replaces the base class's capture, so only the calls below are counted.
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        SteamManager.UnlockAchievement("WIN");
        // Before the Steam scene runs, an achievement unlock prints nothing.
        Assert.Equal("", log.ToString());

        Commands.Run("scene Steam");
        Assert.True(Application.QuitRequested);
        Assert.False(SteamManager.Initialized);
        SteamManager.UnlockAchievement("WIN");
        SteamManager.SetStat("WinAll_Stat", 1);
        SteamManager.SetStat("Time", 1f);
        SteamManager.SetGlobalStat("Crises", 1);
        SteamManager.SaveStats();
        SteamManager.ShowAchievements();
        SteamManager.ResetAchievements();

        // The log, which also holds the scene's own output, must contain the message exactly five
        // times.
        Assert.Equal(5, Regex.Matches(log.ToString(), "Steam not initialized").Count);
        Assert.DoesNotContain("ERROR", log.ToString());
    }
}
