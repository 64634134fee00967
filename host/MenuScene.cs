using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The main menu "MainMenu": MainMenuManager with its buttons, the mode selection, the settings
/// panel and the particles flying over the background. The camera makes world units screen
/// pixels, so the canvas sits at the screen centre and its children are placed in pixels from it;
/// on screens narrower than 16:9 the canvas shrinks to fit and the background stretches to the view.
/// The canvas and the world hang under the camera, which OverlayCamera keeps at the window's centre.
/// </summary>
public static class MenuScene
{
    private static readonly Color Pink = new Color(1f, 0.41f, 0.63f);

    public static void Build()
    {
        Camera camera = Camera("Main Camera", null, 960, 540, -1000, true);
        camera.orthographicSize = 540;
        camera.gameObject.AddComponent<OverlayCamera>();

        MainMenuManager menu = Add<MainMenuManager>("MainMenuManager");
        Transform world = Obj("MenuWorld", camera.transform, -960, -540, 1000).transform;
        menu.BackgroundImg = Sprite("Background", world, 960, 540, 1920, 1080);
        menu.BackgroundImg.gameObject.AddComponent<StrechBackground>();
        menu.LoadingIcon = Sprite("LoadingIcon", world, 1840, 80, 60, 60).gameObject;
        menu.LoadingIcon.SetActive(false);
        menu.PartStartPoint = Obj("ParticleStart", world, 200, 100).transform;
        menu.PartEndPoint = Obj("ParticleEnd", world, 960, 900).transform;
        menu.Particles = Add<EmissionParticles>("MenuParticles", world);
        // With the script's default of 10 the homing speed (80 * PartAccel * dt) is too slow to arrive.
        menu.Particles.PartAccel = 500;
        menu.Particles.ParticlePrefab = Prefab(Sprite("MenuParticle", null, 0, 0, 20, 20)).gameObject;
        menu.MenuMusic = Source("MenuMusic", world, "M_Menu_Loop");
        menu.MenuMusic.Play(); // plays on awake
        menu.ClickSound = Source("ClickSound", world, "I_Select");

        menu.Canvas = Add<Canvas>("Canvas", camera.transform, 0, 0, 1000);
        menu.Canvas.gameObject.AddComponent<HudResolutionFitter>();
        Transform ui = menu.Canvas.transform;
        menu.ContinueButtonSection = Obj("ContinueSection", ui, 0, 150);
        UiButton("ContinueButton", menu.ContinueButtonSection.transform, 0, 50, "ui/continue", menu.ContinueGame);
        UiButton("NewGameButton", menu.ContinueButtonSection.transform, 0, -50, "ui/new_game", menu.StartGame);
        menu.NewButton = UiButton("NewGameButton", ui, 0, 150, "ui/new_game", menu.StartGame).gameObject;
        menu.HCModeButton = UiButton("HardcoreButton", ui, 0, 0, "ui/hardcore_mode", menu.OpenModeSelection);
        UiButton("EncyclopediaButton", ui, 0, -100, "ui/encyclopedia", menu.LoadEncyclopedia);
        menu.QuitButton = UiButton("QuitButton", ui, 0, -200, "ui/quit", menu.QuitGame).gameObject;
        menu.AchievementsButton = UiButton("AchievementsButton", ui, -780, -480, "ui/achievements", menu.ShowAchievements);
        menu.LeaderboardsButton = UiButton("LeaderboardsButton", ui, -460, -480, "ui/leaderboards", menu.ShowLeaderboards);
        menu.ModeSelection = ModeSelection(ui, menu);

        SettingsManager settings = Settings(ui, menu);
        menu.SettingsManager = settings;
        menu.SettingsButton = UiButton("SettingsButton", ui, 788, -480, "ui/settings", settings.Open).gameObject;
        settings.AndroidSignInButton = UiButton("SignInButton", ui, -140, -480, "ui/sign_in", settings.AndroidSignIn);

        SoundToggle music = UiRect("MusicToggle", ui, 860, 480, 80, 80).gameObject.AddComponent<SoundToggle>();
        music.AudioType = AudioType.Music;
        music.Image = music.gameObject.AddComponent<Image>();
        music.SpriteOn = Blank(80, 80);
        music.SpriteOff = Blank(80, 40);
        music.ColorOn = Color.white;
        music.ColorOff = Color.grey;
        music.Button = music.gameObject.AddComponent<Button>();
        music.Button.onClick.AddListener(music.Toggle);
        music.RefreshAudioEvent.AddListener(settings.Start);

        TutorialToggle tutorial = UiRect("TutorialToggle", ui, 600, 480, 300, 80).gameObject.AddComponent<TutorialToggle>();
        tutorial.TermTutActive = "tutorial_on";
        tutorial.TermTutOff = "tutorial_off";
        tutorial.TextLocalization = UiText("TutorialToggleLabel", tutorial.transform, 0, 0, "tutorial_on").GetComponent<Localize>();
        tutorial.ColorActive = Pink;
        tutorial.ColorOff = Color.grey;
        tutorial.BgImage = tutorial.gameObject.AddComponent<Button>();
        tutorial.BgImage.onClick.AddListener(tutorial.ToggleTutorial);
    }

    /// <summary>
    /// Normal or hardcore; the locked hardcore button takes the place of the real one until a game
    /// has been won, its note's box fitting the note's text. A click beside the choice closes it.
    /// </summary>
    private static HCMenu ModeSelection(Transform ui, MainMenuManager menu)
    {
        HCMenu modes = Add<HCMenu>("HCMenu", ui, 0, 100);
        Transform m = modes.transform;
        UiRect("ModeClickCatcher", m, 0, -100, 1920, 1080).gameObject.AddComponent<ClickCatcher>().OnClick.AddListener(menu.HideModeSelection);
        modes.Background = UiRect("ModeBackground", m, 0, 0, 1000, 500).gameObject.AddComponent<Image>();
        UiText("ModeTitle", m, 0, 180, "ui/choose_mode");
        modes.ButtonLeft = UiButton("StartNormalButton", m, -200, 0, "ui/normal_mode", menu.StartGame).GetComponent<RectTransform>();
        modes.ButtonRight = UiButton("StartHardcoreButton", m, 200, 0, "ui/hardcore_mode", menu.StartHardcoreMode).GetComponent<RectTransform>();
        modes.ButtonHardcoreDisabled = UiButton("HardcoreLockedButton", m, 200, 0, "ui/hardcore_mode", modes.PlayDisabledInfoAnim).gameObject;
        modes.DisabledHcInfoText = UiText("HardcoreLockedText", m, 0, -100, "ui/hardcore_locked");
        modes.DisabledHcInfoText.gameObject.AddComponent<AutoSizeText>();
        modes.DisabledHcInfoText.gameObject.SetActive(false);
        UiButton("ModeBackButton", m, 0, -180, "ui/back", menu.HideModeSelection);
        modes.gameObject.SetActive(false);
        return modes;
    }

    /// <summary>
    /// Hidden by its CanvasGroup until opened; a press outside the panel closes it.
    /// </summary>
    private static SettingsManager Settings(Transform ui, MainMenuManager menu)
    {
        SettingsManager settings = Add<SettingsManager>("Settings", ui);
        settings.MainMenuManager = menu;
        settings.Mixer = new AudioMixer();
        settings.PinkColor = Pink;
        settings.GreyColor = Color.grey;
        settings.CanvasGroup = settings.gameObject.AddComponent<CanvasGroup>();
        settings.CanvasGroup.alpha = 0;
        settings.CanvasGroup.interactable = false;
        settings.CanvasGroup.blocksRaycasts = false;

        RectTransform panel = UiRect("SettingsPanel", settings.transform, 0, 0, 1000, 1000);
        settings.SettingsPanel = panel.gameObject.AddComponent<ClosablePanel>();
        settings.SettingsPanel.PanelTransform = panel;
        settings.SettingsPanel.CloseCallback.AddListener(settings.Close);
        Transform p = panel.transform;

        settings.LangButtons = new[] { Language("EnglishButton", p, -150, "English", "en", settings), Language("CzechButton", p, 150, "Čeština", "cs", settings) };
        settings.LangRider = UiRect("LangRider", p, -150, 400, 300, 10);
        settings.RefreshLanguages = UiButton("RefreshTextsButton", p, 0, 300, "ui/refresh_texts", settings.RefreshTexts);

        (settings.TutorialOn, settings.TutorialOff, settings.TutorialImg) = Switch("Tutorial", p, 200, on => settings.SetSeenTutorial(!on));
        (settings.MusicOn, settings.MusicOff, settings.MusicImg) = Switch("Music", p, 100, settings.ToggleMusic);
        settings.MusicSlider = VolumeSlider("MusicSlider", p, 20, settings.SetMusic);
        (settings.SoundOn, settings.SoundOff, settings.SoundImg) = Switch("Sound", p, -80, settings.ToggleSound);
        settings.SoundSlider = VolumeSlider("SoundSlider", p, -160, settings.SetSound);

        UiButton("ResetAchievementsButton", p, -200, -280, "ui/reset_achievements", menu.ResetAchievements, 360);
        UiButton("DeleteSaveButton", p, 200, -280, "ui/delete_save", menu.DeleteSave, 360);
        UiButton("SettingsCloseButton", p, 0, -400, "ui/close", settings.Close);
        return settings;
    }

    private static LangButton Language(string name, Transform parent, float x, string label, string code, SettingsManager settings)
    {
        LangButton language = UiRect(name, parent, x, 400, 300, 80).gameObject.AddComponent<LangButton>();
        language.LangCode = code;
        language.gameObject.AddComponent<Button>().onClick.AddListener(() => settings.SetLangFromButton(language));
        UiRect(name + "Label", language.transform, 0, 0).gameObject.AddComponent<TextMeshProUGUI>().text = label;
        return language;
    }

    /// <summary>
    /// An on/off pair around a switch image: the pressed side sets the value, flips the switch and
    /// leaves only the other side pressable.
    /// </summary>
    private static (Button, Button, SettingsToggle) Switch(string name, Transform parent, float y, UnityAction<bool> set)
    {
        SettingsToggle image = Add<SettingsToggle>(name + "Switch", parent, 0, y);
        image.ToggleBg = UiRect(name + "SwitchBackground", image.transform, 0, 0, 120, 60).gameObject.AddComponent<Image>();
        Button on = UiButton(name + "OnButton", parent, -250, y, "ui/on", () => set(true), 200);
        Button off = UiButton(name + "OffButton", parent, 250, y, "ui/off", () => set(false), 200);
        foreach ((Button pressed, Button other) in new[] { (on, off), (off, on) })
        {
            pressed.onClick.AddListener(image.FlipToggleImage);
            pressed.onClick.AddListener(() => pressed.interactable = false);
            pressed.onClick.AddListener(() => other.interactable = true);
        }
        return (on, off, image);
    }

    private static Slider VolumeSlider(string name, Transform parent, float y, UnityAction<Slider> changed)
    {
        Slider slider = UiRect(name, parent, 0, y, 600, 40).gameObject.AddComponent<Slider>();
        slider.targetGraphic = UiRect(name + "Handle", slider.transform, 0, 0, 40, 40).gameObject.AddComponent<Image>();
        slider.value = 1;
        slider.onValueChanged.AddListener(_ => changed(slider));
        return slider;
    }
}

/// <summary>
/// The host's stand-in for a screen space overlay canvas: keeps the camera at the window's centre
/// with world units in screen pixels, so that world positions under it are pixels from the
/// window's bottom-left corner at every window size.
/// </summary>
public class OverlayCamera : MonoBehaviour
{
    private void Update()
    {
        transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, transform.position.z);
        GetComponent<Camera>().orthographicSize = Screen.height / 2f;
    }
}
