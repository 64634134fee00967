/*
 * Mirrors stored settings into the settings panel and writes changes back. Start sets the language
 * buttons and the tutorial, music and sound controls from the localization manager, SaveManager
 * and GameSettings. The public setters update those stores and the AudioMixer. Open and Close fade
 * the panel through its CanvasGroup and set the flag that lets Escape close it. RefreshTexts
 * reloads the first localization source and shows the result on its button.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static I2.Loc.LanguageSource;

public class SettingsManager : MonoBehaviour {

    public MainMenuManager MainMenuManager;
    public CanvasGroup CanvasGroup;
    public ClosablePanel SettingsPanel;
    public LangButton[] LangButtons;
    public RectTransform LangRider;

    public Button RefreshLanguages;

    public Button TutorialOn;
    public Button TutorialOff;

    public SettingsToggle TutorialImg;
    public Button MusicOn;
    public Button MusicOff;
    public SettingsToggle MusicImg;

    public Slider MusicSlider;

    public Button AndroidSignInButton;
    public Button SoundOn;
    public Button SoundOff;
    public SettingsToggle SoundImg;

    public Slider SoundSlider;
    public Color PinkColor;
    public Color GreyColor;

    /// <summary>
    /// Only the current language's button is disabled, and the rider sits on it. Each On button is
    /// interactable while its feature is off, meaning the tutorial is seen or the volume is 0. The
    /// stored volumes reach the mixer before the sliders take them.
    /// </summary>
    public void Start() {
        LocalizationManager.InitializeIfNeeded();

        var lang = LocalizationManager.CurrentLanguageCode;
        foreach (var btn in LangButtons) {
            btn.Button.interactable = lang != btn.LangCode;
            if (lang == btn.LangCode) {
                LangRider.transform.position = btn.transform.position;
            }
        }

        TutorialOn.interactable = SaveManager.SeenTutorial.IntroPart;
        TutorialOff.interactable = !TutorialOn.interactable;
        TutorialImg.SetToggleImage(TutorialOn.interactable);

        var nomusic = GameSettings.MusicVolume == 0;
        MusicOn.interactable = nomusic;
        MusicOff.interactable = !MusicOn.interactable;
        MusicImg.SetToggleImage(nomusic);
        SetMusic(GameSettings.MusicVolume);
        MusicSlider.value = GameSettings.MusicVolume;

        var nosound = GameSettings.SoundVolume == 0;
        SoundOn.interactable = nosound;
        SoundOff.interactable = !SoundOn.interactable;
        SoundImg.SetToggleImage(nosound);
        SetSound(GameSettings.SoundVolume);
        SoundSlider.value = GameSettings.SoundVolume;
    }

    /// <summary>
    /// The button is hidden while sign-in runs, and the callback handed to SignInManual shows it
    /// again.
    /// </summary>
    public void AndroidSignIn() {
        AndroidSignInButton.gameObject.SetActive(false);
        BeeServices.SignInManual(() => AndroidSignInButton.gameObject.SetActive(true));
    }


    //menu stuff

    public void Open() {
        CanvasGroup.interactable = true;
        CanvasGroup.blocksRaycasts = true;
        CanvasGroup.DOFade(1, 0.1f);
        this.SettingsPanel.Open();
        RefreshLanguages.interactable = true;
        _open = true;
        AndroidSignInButton.gameObject.SetActive(false);
    }
    /// <summary>
    /// Update checks this flag, so Escape closes the panel only between Open and Close.
    /// </summary>
    bool _open = false;
    private void Update() {
        if (_open) {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                this.Close();
            }
        }
    }

    /// <summary>
    /// Buttons are recomputed from the language actually in effect after SetLang, so a rejected
    /// code leaves the old language's button disabled.
    /// </summary>
    public void SetLangFromButton(LangButton langButton) {
        this.SetLang(langButton.LangCode);
        var lang = LocalizationManager.CurrentLanguageCode;
        foreach (var btn in LangButtons) {
            btn.Button.interactable = lang != btn.LangCode;
        }
        LangRider.transform.position = langButton.transform.position;
    }

    /// <summary>
    /// The code is mapped to a language name, which becomes current only if HasLanguage finds it;
    /// otherwise the language is unchanged.
    /// </summary>
    public void SetLang(string langcode) {
        LocalizationManager.InitializeIfNeeded();
        var newLang = LocalizationManager.GetLanguageFromCode(langcode, true);
        if (LocalizationManager.HasLanguage(newLang, true, true, true)) {
            LocalizationManager.CurrentLanguage = newLang;
        }
    }

    /// <summary>
    /// All seven tutorial flags take the same value before SaveProfile runs.
    /// </summary>
    public void SetSeenTutorial(bool seen) {
        SaveManager.SeenTutorial.IntroPart = seen;
        SaveManager.SeenTutorial.Event = seen;
        SaveManager.SeenTutorial.People = seen;
        SaveManager.SeenTutorial.Win = seen;
        SaveManager.SeenTutorial.Destroy = seen;
        SaveManager.SeenTutorial.HC = seen;
        SaveManager.SeenTutorial.HCDestroy = seen;
        SaveManager.SaveProfile();
    }

    public void SetMusic(Slider slider) {
        this.SetMusic(slider.value);
        // The graphic is pink for any volume above 0 and grey at exactly 0.
        slider.targetGraphic.color = slider.value > 0 ? PinkColor : GreyColor;
    }

    public void SetSound(Slider slider) {
        this.SetSound(slider.value);
        slider.targetGraphic.color = slider.value > 0 ? PinkColor : GreyColor;
    }

    public void SetMusic(float value) {
        GameSettings.MusicVolume = value;
        Mixer.SetFloat("MusicVolume", GetMixerVolume(value));
    }

    public void SetSound(float value) {
        GameSettings.SoundVolume = value;
        Mixer.SetFloat("SfxVolume", GetMixerVolume(value));
    }

    /// <summary>
    /// Writes only full volume or silence: on sets 1 and 0 dB, off sets 0 and -80 dB, the same
    /// floor GetMixerVolume uses.
    /// </summary>
    public void ToggleMusic(bool on) {
        GameSettings.MusicVolume = on ? 1 : 0;
        Mixer.SetFloat("MusicVolume", on ? 0 : -80f);
    }

    public void ToggleSound(bool on) {
        GameSettings.SoundVolume = on ? 1 : 0;
        Mixer.SetFloat("SfxVolume", on ? 0 : -80f);
    }

    /// <summary>
    /// Converts a linear 0..1 volume to decibels as 20·log10. For example, 1 gives 0 dB, 0.5 about
    /// -6 dB and 0.001 gives -60 dB. Anything below 0.001, including 0 where log10 has no finite
    /// value, is pinned to -80 dB.
    /// </summary>
    float GetMixerVolume(float value) {
        if (value < 0.001f) {
            return -80f;
        }
        return Mathf.Log10(value) * 20f;
    }

    public void RefreshTexts() {
        LocalizationManager.InitializeIfNeeded();
        // The button stays disabled until the next Open re-enables it.
        RefreshLanguages.interactable = false;
        RefreshLanguages.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "please wait";
        LocalizationManager.Sources[0].Import_Google(true, false);

        // One handler at a time, removed again when the menu goes.
        LocalizationManager.Sources[0].Event_OnSourceUpdateFromGoogle -= OnSourceUpdateFromGoogle;
        LocalizationManager.Sources[0].Event_OnSourceUpdateFromGoogle += OnSourceUpdateFromGoogle;
    }

    void OnSourceUpdateFromGoogle(LanguageSourceData source, bool success, string message) {
        Debug.Log("msg " + message);
        RefreshLanguages.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "done " + message;
    }

    void OnDestroy() {
        LocalizationManager.Sources[0].Event_OnSourceUpdateFromGoogle -= OnSourceUpdateFromGoogle;
    }

    public void Close() {


        // Interaction and raycasts are switched off before the fade, so clicks stop reaching the
        // panel while it fades out.
        this.CanvasGroup.interactable = false;
        this.CanvasGroup.blocksRaycasts = false;
        this.CanvasGroup.DOFade(0, 0.1f);
        this.SettingsPanel.Close();
        _open = false;
    }

    /// <summary>
    /// The music and sound setters write its MusicVolume and SfxVolume parameters in decibels.
    /// </summary>
    public AudioMixer Mixer;


}
