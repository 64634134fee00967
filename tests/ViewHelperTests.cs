using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;
using Xunit;
using static SceneKit;

public class ViewHelperTests : GameTest
{
    private static T Inactive<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = Obj(name, parent);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void HudSticksToTheScreenEdgesAndBackgroundFillsTheView()
    {
        Camera hudCamera = Camera("HUD Camera", null, 0, 0, -1000, true);
        Transform hud = Obj("HUD", hudCamera.transform, 0, 0, 1000).transform;
        HudAlignContainer right = Add<HudAlignContainer>("Right", hud);
        right.Align = EAlign.AlignRight;
        right.Width = 200;
        HudAlignContainer left = Add<HudAlignContainer>("Left", hud, 300, 0);
        left.Align = EAlign.AlignLeft;
        HudAlignVertical top = Add<HudAlignVertical>("Top", hud);
        top.Align = EAlign.AlignTop;
        top.Height = 100;
        HudAlignVertical bottom = Add<HudAlignVertical>("Bottom", hud);
        bottom.Align = EAlign.AlignBottom;
        bottom.Height = 60;
        HudResolutionFitter fitter = Add<HudResolutionFitter>("Fitter", hud);
        fitter.transform.localScale = Vector3.one * 0.5f;
        HUDScaler scaler = Inactive<HUDScaler>("Scaler", hud);
        scaler.Camera = hudCamera;
        scaler.gameObject.SetActive(true);
        Camera("Main Camera", null, 0, 0, -10, true).orthographicSize = 540;
        Sprite("Background", null, 0, 0, 100, 50).gameObject.AddComponent<StrechBackground>();
        Commands.Frames(1);

        Assert.Equal(1720, ScreenPos(right.gameObject).x, 2);
        Assert.Equal(0, ScreenPos(left.gameObject).x, 2);
        Assert.Equal(980, ScreenPos(top.gameObject).y, 2);
        Assert.Equal(60, ScreenPos(bottom.gameObject).y, 2);
        Assert.Equal(Vector3.one, fitter.transform.localScale);
        Assert.Equal(new Vector3(19.2f, 21.6f, 1), Find<StrechBackground>().transform.localScale);

        hudCamera.orthographicSize = 1080;
        Commands.Frames(1);
        Assert.Equal(Vector3.one * 2, scaler.transform.localScale);
    }

    [Fact]
    public void SpriteAnimationsStepThroughTheirFrames()
    {
        Sprite[] frames = { Blank(1, 1), Blank(2, 2), Blank(3, 3), Blank(4, 4) };
        SpriteRenderer looping = Sprite("Looping", null);
        SpriteAnim anim = looping.gameObject.AddComponent<SpriteAnim>();
        anim.FPS = 10;
        anim.Sprites = frames;
        SimpleAnimator blinking = Inactive<SimpleAnimator>("Blinking");
        Set(blinking, "SpriteRenderer", blinking.gameObject.AddComponent<SpriteRenderer>());
        Set(blinking, "DefaultFrame", frames[0]);
        Set(blinking, "ExtraFrame", frames[1]);
        blinking.gameObject.SetActive(true);

        List<Sprite> shown = new List<Sprite>();
        for (int i = 0; i < 6; i++)
        {
            Run("wait 0.1");
            shown.Add(looping.sprite);
        }
        Assert.Equal(new[] { frames[0], frames[1], frames[2], frames[3], frames[0], frames[1] }, shown);

        SpriteRenderer eyes = blinking.GetComponent<SpriteRenderer>();
        Assert.Same(frames[0], eyes.sprite);
        Run("wait 4.5");
        Assert.Same(frames[1], eyes.sprite);
        Run("wait 0.3");
        Assert.Same(frames[0], eyes.sprite);
    }

    [Fact]
    public void SettingsPanelClosesOnAPressOutsideItAndItsSwitchesFlip()
    {
        Run("scene MainMenu", "tap SettingsButton", "wait 0.5");
        Transform musicSwitch = Find<RectTransform>("MusicSwitchBackground").transform;
        float side = musicSwitch.localScale.x;

        Run("tap MusicOffButton", "tap 960,540", "wait 0.5");
        Assert.Equal(-side, musicSwitch.localScale.x);
        Assert.Equal(1, Find<SettingsManager>().CanvasGroup.alpha);

        Run("tap 100,100", "wait 0.5");
        Assert.Equal(0, Find<SettingsManager>().CanvasGroup.alpha);
    }

    [Fact]
    public void EncyclopediaDetailScrollsByWheelAndDragWithinItsLength()
    {
        Run("scene MainMenu", "tap EncyclopediaButton", "wait 1");
        Transform detail = Find<EncScroller>().transform;

        Run("scroll DetailScroller -1");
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
    public void PressingAToggleSelectsItAloneInItsGroup()
    {
        SkipTutorials();
        Run("scene Cards", "wait 0.1", "tap FastForwardButton");
        string[] timeButtons = { "StopButton", "PlayButton", "FastForwardButton" };
        Assert.Equal(new[] { Color.white, Color.white, Color.grey }, timeButtons.Select(n => Find<SpriteRenderer>(n).color));
        Run("tap StopButton");
        Assert.Equal(new[] { Color.grey, Color.white, Color.white }, timeButtons.Select(n => Find<SpriteRenderer>(n).color));

        Transform hud = Find<HUDScaler>().transform;
        ToggleGroup group = Add<ToggleGroup>("Modes", hud, 0, -300);
        SpriteToggle[] modes = { Button<SpriteToggle>("ModeA", group.transform, -100, 0, null, 30), Button<SpriteToggle>("ModeB", group.transform, 100, 0, null, 30) };
        foreach (SpriteToggle mode in modes)
        {
            mode.SelectedSprite = Blank(5, 5);
            mode.DeselectedSprite = Blank(6, 6);
            Set(mode, "ToggleGroup", group);
        }
        Set(group, "Toggles", modes.ToList<Toggle>());

        Run("tap ModeB");
        Assert.Equal(new[] { Blank(6, 6), Blank(5, 5) }, modes.Select(m => m.GetComponent<SpriteRenderer>().sprite));
        Run("tap ModeA");
        Assert.Equal(new[] { Blank(5, 5), Blank(6, 6) }, modes.Select(m => m.GetComponent<SpriteRenderer>().sprite));
    }

    [Fact]
    public void ButtonsActOnReleaseWhereTheyWerePressedAndSpeedUpWhileHeld()
    {
        SkipTutorials();
        Run("scene Cards", "wait 0.1");
        ButtonWithDownState hamburger = Find<ButtonWithDownState>("HamburgerButton");
        Vector3 rest = hamburger.transform.localPosition;
        Vector3 at = ScreenPos(hamburger.gameObject);

        Input.SimulateMouse(at, true);
        Commands.Frames(1);
        Assert.Equal(rest + 4 * Vector3.down, hamburger.transform.localPosition);
        Input.SimulateMouse(at + new Vector3(-300, -300), false);
        Commands.Frames(1);
        Assert.Equal(rest, hamburger.transform.localPosition);
        PauseMenu pause = Find<GameManager>().PauseMenu;
        Assert.False(pause.IsOpen);
        Run("tap HamburgerButton");
        Assert.True(pause.IsOpen);

        SpeedupButton speedup = Inactive<SpeedupButton>("Speedup", Find<HUDScaler>().transform);
        Set(speedup, "boxCollider", Box(speedup.gameObject, 100, 100));
        speedup.Priority = 100;
        speedup.transform.localPosition = new Vector3(0, -400);
        speedup.gameObject.SetActive(true);
        Input.SimulateMouse(ScreenPos(speedup.gameObject), true);
        Commands.Frames(40);
        Assert.Equal(1, Time.timeScale);
        Commands.Frames(20);
        Assert.Equal(3, Time.timeScale);
        Input.SimulateMouse(ScreenPos(speedup.gameObject), false);
        Commands.Frames(1);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LanguageButtonsSwitchTheMenuTexts()
    {
        Run("scene MainMenu", "tap SettingsButton", "wait 0.5", "tap CzechButton");
        SettingsManager settings = Find<SettingsManager>();

        Assert.Contains("NewGameButtonLabel: Nová hra", Run("show NewGameButton"));
        Assert.Equal((true, false), (settings.LangButtons[0].Button.interactable, settings.LangButtons[1].Button.interactable));
        Assert.Equal(settings.LangButtons[1].transform.position, settings.LangRider.position);
        settings.SetLang("de");
        Assert.Equal("cs", I2.Loc.LocalizationManager.CurrentLanguageCode);

        Assert.Contains("NewGameButtonLabel: New game", Run("tap EnglishButton", "show NewGameButton"));
    }
}
