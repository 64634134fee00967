/*
 * Drives the main menu and its settings panel and checks what each button changes in the scene, in
 * GameSettings and in the saved profile. Active asks Commands.Find whether an object named that
 * way can be found. Mixer reads an audio mixer parameter, and Particles collects the screen
 * positions of the active menu particles. Most tests clear the in-memory profile and reload it
 * from disk afterwards, which proves that the change was saved and not just held in memory.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    private static bool Active(string name)
    {
        return Commands.Find(name) != null;
    }

    private static float Mixer(string parameter)
    {
        // GetFloat's success flag is ignored. The value comes only from the out parameter.
        Find<SettingsManager>().Mixer.GetFloat(parameter, out float value);
        return value;
    }

    private static Vector2[] Particles()
    {
        // Only clones active in the hierarchy count. Positions are cut to 2D, so depth does not
        // affect the distances measured below.
        return SceneKit.Hierarchy().Where(go => go.name == "MenuParticle(Clone)" && go.activeInHierarchy).Select(go => (Vector2)go.transform.position).ToArray();
    }

    [Fact]
    public void MenuOpensWithNewGameAndParticlesFlyToTheEndOrFromThePointer()
    {
        Run("scene MainMenu", "wait 3");
        MainMenuManager menu = Find<MainMenuManager>();
        Assert.True(SaveManager.ProfileLoaded);
        // No save exists yet, so Continue stays hidden and New Game is shown.
        Assert.Equal((false, true), (menu.ContinueButtonSection.activeSelf, menu.NewButton.activeSelf));
        Assert.Contains(Particles(), p => Vector2.Distance(p, menu.PartEndPoint.position) < 300);
        Vector3 pointer = new Vector3(1700, 300);
        // No particle is near the pointer point at first. After a simulated press held for 25
        // frames, some are, which shows that particles are drawn toward the pointer.
        Assert.DoesNotContain(Particles(), p => Vector2.Distance(p, pointer) < 200);

        Input.SimulateMouse(pointer, true);
        Commands.Frames(25);
        Assert.Contains(Particles(), p => Vector2.Distance(p, pointer) < 200);
    }

    [Theory]
    [InlineData(true, 0)]
    [InlineData(false, 3)]
    public void NewGameLoadsTheBoardInNormalModeAndResetsTheStreakOverAnOldSave(bool oldSave, int streak)
    {
        SaveManager.CurrentStreak = 3;
        // Hardcore is switched on beforehand so the test can show that New Game turns it back off.
        GameSettings.HardcoreModeOn = true;
        if (oldSave)
        {
            SaveManager.Save(new SaveFile());
        }

        Run("scene MainMenu", "tap TutorialToggle", "tap NewGameButton", "wait 1");

        Assert.False(GameSettings.HardcoreModeOn);
        // Production 3, People 2 and Science 2 are the normal-mode starting resources. Hardcore
        // starts lower, with 2/1/1.
        Assert.Equal(new Resources { Production = 3, People = 2, Science = 2 }, Find<GameManager>().Resources.GetCurrentResources());
        ForgetProfile();
        SaveManager.LoadProfile();
        Assert.Equal(streak, SaveManager.CurrentStreak);
    }

    [Fact]
    public void LockedHardcoreHintFadesThreeSecondsAfterTheLastTapAndBackRestoresContinue()
    {
        // The save makes the menu offer Continue, which the hardcore screen must hide while it is
        // open and Back must bring back.
        SaveManager.Save(new SaveFile());
        Run("scene MainMenu", "tap HardcoreButton", "wait 0.5");
        HCMenu modes = Find<MainMenuManager>().ModeSelection;
        Assert.True(modes.ButtonHardcoreDisabled.activeSelf);
        Assert.False(modes.ButtonRight.gameObject.activeSelf);
        Assert.False(Active("ContinueSection") || Active("NewGameButton"));

        // The hint is still fully opaque 1 s after the second tap, although 4 s have passed since
        // the first. It is gone 3 s later, so the fade timer restarts on every tap.
        Run("tap HardcoreLockedButton", "wait 3", "tap HardcoreLockedButton", "wait 1");
        Assert.True(Active("HardcoreLockedText"));
        Assert.Equal(1f, modes.DisabledHcInfoText.color.a);
        Run("wait 3");
        Assert.False(Active("HardcoreLockedText"));

        Run("tap ModeBackButton");
        Assert.False(modes.gameObject.activeSelf);
        Assert.True(Active("ContinueButton"));
        ForgetProfile();
        SaveManager.LoadProfile();
        Assert.True(SaveManager.HCScreenSeen);
    }

    [Fact]
    public void AWinUnlocksHardcoreWhichStartsWithTheHardcoreResources()
    {
        // The win is saved and then cleared from memory, so the menu must read it from disk to
        // unlock hardcore.
        SaveManager.SetGameWon();
        SaveManager.SaveProfile();
        ForgetProfile();
        Run("scene MainMenu", "tap HardcoreButton", "wait 0.5");
        Assert.False(Active("HardcoreLockedButton"));

        Run("tap StartHardcoreButton", "wait 1");

        Assert.True(GameSettings.HardcoreModeOn);
        Assert.True(Find<GameManager>().HcModeIndicator.activeSelf);
        Assert.Equal(new Resources { Production = 2, People = 1, Science = 1 }, Find<GameManager>().Resources.GetCurrentResources());
    }

    [Fact]
    public void ContinueRestoresTheHardcoreRunKeepingTheStreakAndSkippingTutorials()
    {
        SkipTutorials();
        SaveManager.SetGameWon();
        SaveManager.CurrentStreak = 2;
        Run("scene MainMenu", "tap HardcoreButton", "tap StartHardcoreButton", "wait 1", "tap PlayButton", "wait 10",
            "tap HamburgerButton", "wait 0.5", "tap MenuButton", "wait 1", "tap TutorialToggle");
        Resources saved = SaveManager.Load().Resources;
        // Hardcore is switched off before Continue, so the assertion below proves that it comes
        // back from the saved run.
        GameSettings.HardcoreModeOn = false;

        // Continue must keep the streak of 2 and must not replay tutorials, even though the
        // tutorial toggle was tapped just before.
        Run("tap ContinueButton", "wait 1");

        Assert.True(GameSettings.HardcoreModeOn);
        Assert.Equal(saved, Find<GameManager>().Resources.GetCurrentResources());
        Assert.Equal(2, SaveManager.CurrentStreak);
        Assert.True(SaveManager.SeenTutorial.IntroPart && SaveManager.SeenTutorial.Event);
    }

    [Fact]
    public void SettingsCloseOnEscapeTutorialSwitchSavesAndRefreshReportsNoNetwork()
    {
        Run("scene MainMenu", "tap SettingsButton", "wait 0.5");
        SettingsManager settings = Find<SettingsManager>();
        Assert.Equal((1f, true), (settings.CanvasGroup.alpha, settings.CanvasGroup.interactable));
        Assert.False(Active("SignInButton"));

        Run("tap TutorialOffButton");
        // Tutorials off marks every tip as seen. Tutorials on clears them, and the reload shows
        // that this was saved.
        Assert.True(SaveManager.SeenTutorial.IntroPart && SaveManager.SeenTutorial.HCDestroy);
        Assert.Equal((true, false), (settings.TutorialOn.interactable, settings.TutorialOff.interactable));
        Run("tap TutorialOnButton");
        ForgetProfile();
        SaveManager.LoadProfile();
        Assert.False(SaveManager.SeenTutorial.IntroPart || SaveManager.SeenTutorial.HC);

        // With no network, the refresh prints a message, labels the button with the result and
        // disables it until the settings are reopened.
        Assert.Contains("msg no network connection", Run("tap RefreshTextsButton"));
        Assert.Equal("done no network connection", Find<TextMeshProUGUI>("RefreshTextsButtonLabel").text);
        Assert.False(settings.RefreshLanguages.interactable);

        Run("key Escape", "wait 0.5");
        // Escape fades the panel to alpha 0 and also stops it from taking input or raycasts.
        Assert.Equal((0f, false, false), (settings.CanvasGroup.alpha, settings.CanvasGroup.interactable, settings.CanvasGroup.blocksRaycasts));
        Run("tap SettingsButton");
        Assert.True(settings.RefreshLanguages.interactable);
    }

    [Theory]
    [InlineData("MusicSlider 720,560", "MusicVolume", 0.1f, -20f)]
    [InlineData("SoundSlider 600,380", "SfxVolume", 0f, -80f)]
    public void VolumeSliderSetsTheMixerInDecibels(string drag, string parameter, float volume, float decibels)
    {
        Run("scene MainMenu", "tap SettingsButton", "wait 0.5", "drag " + drag);

        // The volume is compared to three decimals and the decibels to two, because a dragged
        // slider value is not exact.
        Assert.Equal(volume, parameter == "SfxVolume" ? GameSettings.SoundVolume : GameSettings.MusicVolume, 3);
        Assert.Equal(decibels, Mixer(parameter), 2);
        SettingsManager settings = Find<SettingsManager>();
        UnityEngine.UI.Slider slider = Find<UnityEngine.UI.Slider>(drag.Split(' ')[0]);
        // The slider handle turns pink for any volume above zero and grey at zero.
        Assert.Equal(volume > 0 ? settings.PinkColor : settings.GreyColor, slider.targetGraphic.color);
    }

    [Fact]
    public void SwitchesAndTheMenuToggleMuteAndRestoreFullVolume()
    {
        Run("scene MainMenu", "tap SettingsButton", "wait 0.5", "drag SoundSlider 810,380", "tap SoundOffButton");
        // Sound On brings back full volume (1, 0 dB), not the level dragged to just before the
        // mute.
        Assert.Equal((0f, -80f), (GameSettings.SoundVolume, Mixer("SfxVolume")));
        Run("tap SoundOnButton");
        Assert.Equal((1f, 0f), (GameSettings.SoundVolume, Mixer("SfxVolume")));

        SettingsManager settings = Find<SettingsManager>();
        // The menu's music toggle is a separate control from the settings switches. Muting with it
        // also moves the slider to 0 and enables the Music On button, and a second tap restores 1.
        Run("tap SettingsCloseButton", "wait 0.5", "tap MusicToggle");
        Assert.Equal((0f, -80f, 0f, true), (GameSettings.MusicVolume, Mixer("MusicVolume"), settings.MusicSlider.value, settings.MusicOn.interactable));
        Run("tap MusicToggle");
        Assert.Equal((1f, 0f, 1f, false), (GameSettings.MusicVolume, Mixer("MusicVolume"), settings.MusicSlider.value, settings.MusicOn.interactable));
    }

    [Fact]
    public void SignInFailsCleanlyAndTheServiceButtonsStayOff()
    {
        // Without a sign-in, the sign-in button stays shown, the achievement and leaderboard
        // buttons stay disabled, and nothing prints ERROR.
        string output = Run("scene MainMenu", "tap SignInButton", "tap AchievementsButton", "tap LeaderboardsButton");

        Assert.True(Active("SignInButton"));
        MainMenuManager menu = Find<MainMenuManager>();
        Assert.False(menu.AchievementsButton.interactable || menu.LeaderboardsButton.interactable);
        Assert.DoesNotContain("ERROR", output);
    }

    [Theory]
    [InlineData("ResetAchievementsButton")]
    [InlineData("DeleteSaveButton")]
    public void ResetAndDeleteRemoveTheSaveAndTheProfile(string button)
    {
        SaveManager.Save(new SaveFile());
        Run("scene MainMenu", "tap SettingsButton", "wait 0.5", "tap " + button);

        // Both buttons must leave no file at all in the data folder.
        Assert.Empty(Directory.GetFiles(DataPath));
    }

    [Fact]
    public void QuitSavesTheProfileAndAsksToQuit()
    {
        // Quitting must write the profile, so the music volume of 0 set by the toggle survives the
        // reload.
        Run("scene MainMenu", "tap MusicToggle", "tap QuitButton");

        Assert.True(Application.QuitRequested);
        ForgetProfile();
        SaveManager.LoadProfile();
        Assert.Equal(0f, GameSettings.MusicVolume);
    }
}
