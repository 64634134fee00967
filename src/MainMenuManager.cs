/*
 * Runs the main menu scene. Awake loads the profile and shows either the continue section or the
 * new-game button, depending on whether a save exists. Start initialises the game services on the
 * first menu load of the process and saves stats on every later return. Update emits decorative
 * particles while DisableParticles is false. The start handlers set static game flags and then run
 * StartGameRoutine, which hides the menu, fades out and loads the Cards scene. The encyclopedia is
 * loaded additively, and the menu is restored once its manager raises OnExit.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour {
    public GameObject ContinueButtonSection;
    public GameObject NewButton;
    public GameObject QuitButton;
    public GameObject SettingsButton;
    public Canvas Canvas;
    public GameObject LoadingIcon;
    public UnityEngine.UI.Button HCModeButton;
    public SettingsManager SettingsManager;
    public EmissionParticles Particles;
    
    public float Radius = 5f;
    public float Rate = 10f;
    
    private float _particlesTimer;
    private Camera _cam;
    public Transform PartStartPoint;
    public Transform PartEndPoint;
    public SpriteRenderer BackgroundImg;
    /// <summary>
    /// Static, so it keeps its value when the menu scene is reloaded after a game; only the very
    /// first Start sees true.
    /// </summary>
    private static bool _firstStart = true;
    private bool DisableParticles;
    public AudioSource MenuMusic;
    public AudioSource ClickSound;
    public HCMenu ModeSelection;

    public UnityEngine.UI.Button LeaderboardsButton;
    public UnityEngine.UI.Button AchievementsButton;

    public void OpenModeSelection()
    {
        ModeSelection.gameObject.SetActive(true);
        ModeSelection.ButtonHardcoreDisabled.SetActive(!SaveManager.GameWon);
        ModeSelection.ButtonRight.gameObject.SetActive(SaveManager.GameWon);
        ModeSelection.StartAnim();
        ContinueButtonSection.SetActive(false);
        NewButton.SetActive(false);
    }
    
    public void HideModeSelection()
    {
        ModeSelection.gameObject.SetActive(false);
        // Restores the same continue-or-new choice that Awake makes, since OpenModeSelection hid
        // both.
        var hasSaveFile = SaveManager.HasSaveFile();
        ContinueButtonSection.SetActive(hasSaveFile);
        NewButton.SetActive(!hasSaveFile);
    }

    void Awake() {
        // The profile is loaded and the save version checked before HasSaveFile is asked, so the
        // button choice follows their outcome.
        SaveManager.LoadProfile();
        SaveManager.CheckSaveFileVersion();
        bool hasSaveFile = SaveManager.HasSaveFile();
        ContinueButtonSection.SetActive(hasSaveFile);
        NewButton.SetActive(!hasSaveFile);
        //Fixes Bug where the Continue Button is highlighted by default.
        QuitButton.SetActive(false);
        QuitButton.SetActive(true);

        // The offset is added to the position authored in the scene, moving the Settings button
        // 128 units left on each Awake.
        SettingsButton.GetComponent<RectTransform>().anchoredPosition += new Vector2(-128f, 0f);
        // Both buttons start disabled; only WaitForSignIn or EnableGameServicesButtons turn them
        // on.
        LeaderboardsButton.interactable = false;
        AchievementsButton.interactable = false;

        _cam = Camera.main;
    }

    public IEnumerator WaitForSignIn()
    {
        // Polls the sign-in state every 0.1 s for about 5 s, roughly 50 checks, and leaves the
        // buttons in whatever state the last check found.
        float waitTime = 5f;
        while (waitTime > 0)
        {
            LeaderboardsButton.interactable = BeeServices.IsSignedIn();
            AchievementsButton.interactable = BeeServices.IsSignedIn();
            waitTime -= 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void EnableGameServicesButtons()
    {
        LeaderboardsButton.interactable = true;
        AchievementsButton.interactable = true;
    }

    void Start()
    {
        if (_firstStart)
        {
            BeeServices.Init();
            _firstStart = false;
        }
        else
        {
            // Reached on every later menu load, such as returning from a game.
            BeeServices.SaveStats();
        }
    }

    void Update() {
        // Skips emission entirely until the particle system reports ready, and while a scene
        // transition has set DisableParticles.
        if(!Particles.ParticlesReady || DisableParticles) {
            return;
        }
        
        _particlesTimer += Time.deltaTime;

        // With Rate 10 the interval is 0.1 s. The timer is reset to zero rather than reduced, so
        // leftover time is dropped and at most one burst fires per frame.
        if (_particlesTimer > 1f / Rate) {
            _particlesTimer = 0f;
            // A random point in the unit circle scaled by Radius times 3 to 5; with the default
            // Radius of 5 the target lands up to 25 units from PartEndPoint.
            Vector3 rand = (Vector3)Random.insideUnitCircle * (Radius * Random.Range(3f, 5f));
            var start = PartStartPoint.position;
            if (Input.GetMouseButton(0))
            {
                var worldMousePos = Input.mousePosition;
                // z is the distance in front of the camera at which ScreenToWorldPoint places the
                // pointer.
                worldMousePos.z = 10f;
                worldMousePos = _cam.ScreenToWorldPoint(worldMousePos);
                start = worldMousePos;
            }
            // The integer Random.Range excludes its upper bound, so each burst is 1 or 2
            // particles.
            Particles.Emit(start , PartEndPoint.position + rand, Random.Range(1, 3), false);
        }
    }

    public void StartGame() {
        PlayClickSound();
        GameSettings.HardcoreModeOn = false;
        StartCoroutine(StartGameRoutine());
    }

    public void StartHardcoreMode()
    {
        PlayClickSound();
        GameSettings.HardcoreModeOn = true;
        StartCoroutine(StartGameRoutine());
    }
    
    public void ContinueGame() {
        PlayClickSound();
        SettingsManager.SetSeenTutorial(true);
        GameManager.LoadFromSaveFile = true;
        // Passing false keeps the current streak when continuing a saved run.
        StartCoroutine(StartGameRoutine(false));
    }

    public void ResetAchievements()
    {
        BeeServices.ResetAchievements();
    }

    IEnumerator StartGameRoutine(bool resetStreak = true)
    {
        DisableParticles = true;
        Particles.Hide();
        Canvas.gameObject.SetActive(false);
        BackgroundImg.DOFade(0f, 0.3f);
        LoadingIcon.SetActive(true);
        LoadingIcon.transform.DORotate(Vector3.back * 360f, 0.7f, RotateMode.FastBeyond360).SetEase(Ease.InOutSine);
        // The streak is only reset when a save exists, so starting a new game over an existing run
        // breaks the streak.
        if (SaveManager.HasSaveFile() && resetStreak)
        {
            SaveManager.CurrentStreak = 0;
            SaveManager.SaveProfile();
        }

        MenuMusic.DOFade(0, 0.35f);
        // Waits out the 0.35 s music fade before the single-scene load replaces the menu.
        yield return new WaitForSeconds(0.35f);
        SceneManager.LoadScene("Cards");
    }

    public void LoadEncyclopedia() {
        Canvas.enabled = false;
        StartCoroutine(LoadEncyclopediaRoutine());
    }

    IEnumerator LoadEncyclopediaRoutine()
    {
        DisableParticles = true;
        LoadingIcon.SetActive(true);
        LoadingIcon.transform.DORotate(Vector3.forward * 360f, 0.3f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental);
        // Loaded additively, so the menu scene stays loaded underneath with its canvas disabled.
        yield return SceneManager.LoadSceneAsync("Encyclopedia", LoadSceneMode.Additive);
        Scene enc = SceneManager.GetSceneByName("Encyclopedia");
        GameObject[] objects = enc.GetRootGameObjects();
        LoadingIcon.transform.DOKill();
        LoadingIcon.SetActive(false);
        foreach (GameObject go in objects)
        {
            var manager = go.GetComponentInChildren<EncyclopediaManager>();
            if (manager != null)
            {
                yield return null;
                manager.OpenEncGeneral();
                // Suspends until the encyclopedia raises OnExit; the break stops at the first
                // manager found. If no manager is found, the menu is restored at once.
                yield return Utility.WaitUntilEvent(manager.OnExit);
                break;
            }
        }
        Canvas.enabled = true;
        DisableParticles = false;
    }

    public void ShowAchievements()
    {
        PlayClickSound();
        BeeServices.ShowAchievements();
    }

    public void ShowLeaderboards()
    {
        PlayClickSound();
        BeeServices.ShowLeaderboards();
    }

    public void PlayClickSound()
    {
        // Plays the clip at the source's own volume, so clicks can overlap without cutting each
        // other off.
        ClickSound.PlayOneShot(ClickSound.clip, ClickSound.volume);
    }

    /// <summary>
    /// ContextMenu makes this callable from the component's menu in the Unity Inspector.
    /// </summary>
    [ContextMenu("Delete Save")]
    public void DeleteSave() {
        SaveManager.DeleteProfileFile();
        SaveManager.DeleteSaveFile();
    }

    public void QuitGame()
    {
        // The profile is written before Application.Quit so streak and discovery data persist.
        SaveManager.SaveProfile();
        Application.Quit();
    }
}
