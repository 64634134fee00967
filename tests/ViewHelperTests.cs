/*
 * Checks UI behaviour through scripted commands on a default 1920×1080 screen: HUD anchoring and
 * scaling when the screen size changes, menu scaling, the bee's animation, panels that close on a
 * press outside them, encyclopedia scrolling, toggle buttons, press and release on buttons, tween
 * callbacks, fast forward holding, camera dragging and language switching. Screen rounds positions
 * to whole pixels so they can be compared exactly. A screen size set by a command stays in force
 * across scene loads within a test, so later steps depend on the order of the earlier ones.
 */
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;
using Xunit;
using static SceneKit;

public class ViewHelperTests : GameTest
{
    private static Vector3 Screen(string name)
    {
        Vector3 screen = ScreenPos(Commands.Find(name, false));
        // Each coordinate is rounded and z is dropped, so Vector3 equality works against
        // whole-pixel expectations.
        return new Vector3(Mathf.RoundToInt(screen.x), Mathf.RoundToInt(screen.y));
    }

    private static float SpriteHeight(string name)
    {
        // The sprite's rect height tells which frame or state sprite is drawn.
        return Find<SpriteRenderer>(name).sprite.rect.height;
    }

    [Fact]
    public void HudSticksToTheScreenEdgesAndMenuFitsNarrowScreens()
    {
        SkipTutorials();
        Run("scene Cards", "wait 0.1");
        Assert.Equal(new Vector3(1840, 1020), Screen("HamburgerButton"));
        Assert.Equal(new Vector3(960, 960), Screen("HardcoreIndicator"));
        Assert.Equal(new Vector3(60, 40), Screen("DebugCanvas"));

        Run("screen 1440 1080");
        // At 1440 wide the HUD scale is 1440/1920 = 0.75, and margins shrink with it: the button
        // sits 80 and 60 px from the right and top edges at 1920, and 60 and 45 px at 1440.
        Assert.Equal(Vector3.one * 0.75f, Find<HUDScaler>().transform.localScale);
        Assert.Equal(new Vector3(1380, 1035), Screen("HamburgerButton"));
        Assert.Equal(new Vector3(720, 990), Screen("HardcoreIndicator"));
        Assert.Equal(new Vector3(45, 30), Screen("DebugCanvas"));
        Assert.Equal(0, Screen("LeftHud").x);
        // Doubling the camera size from 540 to 1080 doubles the scale to 1.5; it is set back to
        // 540 so later steps see the usual camera.
        Find<HUDScaler>().Camera.orthographicSize = 1080;
        Run("wait 0.1");
        Assert.Equal(Vector3.one * 1.5f, Find<HUDScaler>().transform.localScale);
        Find<HUDScaler>().Camera.orthographicSize = 540;

        Run("screen 1920 1080");
        Assert.Equal(Vector3.one, Find<HUDScaler>().transform.localScale);
        Assert.Equal(new Vector3(1840, 1020), Screen("HamburgerButton"));

        Run("screen 1440 1080", "scene MainMenu", "wait 0.1");
        Assert.Equal(Vector3.one * 0.75f, Find<Canvas>().transform.localScale);
        // The menu background is stretched on x only, to match the narrower screen.
        Assert.Equal(new Vector3(0.75f, 1, 1), Find<StrechBackground>().transform.localScale);
        Assert.Equal(new Vector3(135, 180), Screen("AchievementsButton"));
        CanvasGroup settings = Find<SettingsManager>().CanvasGroup;
        // At 1440 wide, a tap at 400,540 leaves the settings panel interactable and one at
        // 1300,540 closes it.
        Run("tap SettingsButton", "wait 0.5", "tap 400,540");
        Assert.True(settings.interactable);
        Run("tap 1300,540");
        Assert.False(settings.interactable);

        Run("tap EncyclopediaButton", "wait 1");
        // Encyclopedia controls and items stay within the 1440 px width, and exiting removes its
        // manager object.
        Assert.InRange(Screen("EncExitButton").x, 0, 1440);
        Assert.InRange(Screen("EncItem(Clone):1").x, 0, 1440);
        Run("tap EncExitButton", "wait 1");
        Assert.Null(Commands.Find("EncyclopediaManager", false));
        Run("screen 1920 1080", "wait 0.1");
        Assert.Equal(Vector3.one, Find<Canvas>().transform.localScale);
    }

    [Fact]
    public void TheTutorialBeeFlapsAndBlinks()
    {
        Run("scene Cards", "wait 0.1");
        // The eyes are 12 px high when open; over 50 single frames the wing sprite changes 12
        // times.
        Assert.Equal(12, SpriteHeight("BeeEyes"));

        int flaps = 0;
        float wings = SpriteHeight("Bee");
        for (int i = 0; i < 50; i++)
        {
            Commands.Frames(1);
            flaps += SpriteHeight("Bee") == wings ? 0 : 1;
            wings = SpriteHeight("Bee");
        }
        Assert.Equal(12, flaps);

        Run("wait 4");
        // After 4 s the eyes show the 2 px sprite and 0.3 s later they are back at 12 px.
        Assert.Equal(2, SpriteHeight("BeeEyes"));
        Run("wait 0.3");
        Assert.Equal(12, SpriteHeight("BeeEyes"));
    }

    [Fact]
    public void ModeChoiceClosesOnAClickBesideItAndItsNoteFitsItsText()
    {
        Run("scene MainMenu", "tap HardcoreButton", "tap HardcoreLockedButton", "wait 1");
        RectTransform note = Find<RectTransform>("HardcoreLockedText");
        // The note's width is set to the measured width of its text, which must be above zero.
        Assert.Equal(note.GetComponent<TMPro.TextMeshProUGUI>().textBounds.size.x, note.sizeDelta.x);
        Assert.True(note.sizeDelta.x > 0);

        // A tap on the catcher closes the mode menu and brings back the main buttons.
        Run("tap ModeClickCatcher");
        Assert.Null(Commands.Find("HCMenu"));
        Assert.NotNull(Commands.Find("NewGameButton"));
    }

    [Fact]
    public void SettingsPanelClosesOnAPressOutsideItAndItsSwitchesFlip()
    {
        Run("scene MainMenu", "tap SettingsButton", "wait 0.5");
        Transform musicSwitch = Find<RectTransform>("MusicSwitchBackground").transform;
        float side = musicSwitch.localScale.x;

        Run("tap MusicOffButton", "tap 960,540", "wait 0.5");
        // The switch flips by negating its x scale; the tap at 960,540 lands on the panel, so it
        // stays shown with alpha 1.
        Assert.Equal(-side, musicSwitch.localScale.x);
        Assert.Equal(1, Find<SettingsManager>().CanvasGroup.alpha);

        // A tap at 100,100 falls outside the panel, which fades to alpha 0 within 0.5 s.
        Run("tap 100,100", "wait 0.5");
        Assert.Equal(0, Find<SettingsManager>().CanvasGroup.alpha);
    }

    [Fact]
    public void EncyclopediaDetailScrollsByWheelAndDragWithinItsLength()
    {
        Run("scene MainMenu", "tap EncyclopediaButton", "wait 1");
        Transform detail = Find<EncScroller>().transform;

        Run("scroll DetailScroller -1");
        // One wheel step moves the detail to 240 and two more to 420; a drag to y 660 gives 120, a
        // drag to 0 stops at 0, and x stays at 350.
        Assert.Equal(240, detail.localPosition.y, 2);
        Run("scroll DetailScroller -1", "scroll DetailScroller -1");
        Assert.Equal(420, detail.localPosition.y, 2);
        Run("drag DetailScroller 1310,660");
        Assert.Equal(120, detail.localPosition.y, 2);
        Run("drag DetailScroller 1310,0");
        Assert.Equal(0, detail.localPosition.y, 2);
        Assert.Equal(350, detail.localPosition.x);
    }

    [Fact]
    public void PressingATimeToggleShowsItAlonePressedInItsGroup()
    {
        SkipTutorials();
        Run("scene Cards", "wait 0.1", "tap FastForwardButton");
        string[] timeButtons = { "StopButton", "PlayButton", "FastForwardButton" };
        // The pressed button draws the 56 px sprite and the others 60 px, and every button keeps a
        // white colour.
        Assert.Equal(new float[] { 60, 60, 56 }, timeButtons.Select(SpriteHeight));
        Run("tap StopButton");
        Assert.Equal(new float[] { 56, 60, 60 }, timeButtons.Select(SpriteHeight));
        Assert.All(timeButtons, n => Assert.Equal(Color.white, Find<SpriteRenderer>(n).color));
    }

    [Fact]
    public void ButtonsActOnReleaseWhereTheyWerePressed()
    {
        SkipTutorials();
        Run("scene Cards", "wait 0.1");
        ButtonWithDownState hamburger = Find<ButtonWithDownState>("HamburgerButton");
        Vector3 rest = hamburger.transform.localPosition;
        Vector3 at = ScreenPos(hamburger.gameObject);

        Input.SimulateMouse(at, true);
        Commands.Frames(1);
        // Pressing moves the button 4 units down; releasing 300 px away returns it to rest without
        // opening the pause menu.
        Assert.Equal(rest + 4 * Vector3.down, hamburger.transform.localPosition);
        Input.SimulateMouse(at + new Vector3(-300, -300), false);
        Commands.Frames(1);
        Assert.Equal(rest, hamburger.transform.localPosition);
        PauseMenu pause = Find<GameManager>().PauseMenu;
        Assert.False(pause.IsOpen);
        Run("tap HamburgerButton");
        Assert.True(pause.IsOpen);
        // A drag that starts at 900,500 and ends on the button leaves the menu closed, so a press
        // must begin on the button.
        Run("wait 0.5", "tap ResumeButton", "wait 0.5", "drag 900,500 HamburgerButton", "wait 0.5");
        Assert.False(pause.IsOpen);
    }

    [Fact]
    public void PunchAndFadeHelpersCallBackWhenDone()
    {
        SpriteRenderer sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        int done = 0;
        // Both tweens last 0.2 s, so after the 0.5 s wait each callback has run once.
        sprite.PunchScale(0.2f, () => done++);
        sprite.AlphaTo(0, 0.2f, () => done++);
        Run("wait 0.5");
        Assert.Equal(2, done);
    }

    [Fact]
    public void HoldingFastForwardSpeedsTimeUpAndAFlickGlidesOn()
    {
        SkipTutorials();
        Run("scene Cards", "wait 1");
        GameManager game = Find<GameManager>();
        // Progress is counted in timer units: the round number times one round's length plus the
        // time spent in the current round.
        float Progress() => game.CurrentRound * Scenes.InitData.OneTimerTick + game.CurrentRoundTimer;

        float before = Progress();
        Run("tap FastForwardButton", "wait 3");
        float tapped = Progress() - before;
        before = Progress();
        Run("hold FastForwardButton 3");
        // Holding fast forward for 3 s gains more than twice what 3 s of tapped fast forward
        // gained, while Unity's Time.timeScale stays at 1.
        Assert.True(Progress() - before > 2 * tapped);
        Assert.Equal(1, Time.timeScale);

        Transform camera = game.CameraMovement.transform;
        // A plain drag leaves the camera where it stopped; a flick keeps it moving more than 10
        // units in x over the next second.
        Run("drag 1500,200 1300,200");
        float dragged = camera.position.x;
        Run("wait 1");
        Assert.Equal(dragged, camera.position.x);

        Run("flick 1500,200 1300,200");
        float released = camera.position.x;
        Run("wait 1");
        Assert.True(camera.position.x > released + 10);
    }

    [Fact]
    public void LanguageButtonsSwitchTheMenuTexts()
    {
        Run("scene MainMenu", "tap SettingsButton", "wait 0.5", "tap CzechButton");
        SettingsManager settings = Find<SettingsManager>();

        Assert.Contains("NewGameButtonLabel: Nová hra", Run("show NewGameButton"));
        // The selected language's button is not interactable and the rider sits on it;
        // SetLang("de") leaves the code at "cs".
        Assert.Equal((true, false), (settings.LangButtons[0].Button.interactable, settings.LangButtons[1].Button.interactable));
        Assert.Equal(settings.LangButtons[1].transform.position, settings.LangRider.position);
        settings.SetLang("de");
        Assert.Equal("cs", I2.Loc.LocalizationManager.CurrentLanguageCode);

        Assert.Contains("NewGameButtonLabel: New game", Run("tap EnglishButton", "show NewGameButton"));
    }
}
