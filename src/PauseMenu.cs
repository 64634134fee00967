/*
 * Drives a pause panel that slides in from the right and acts as an input handler. Init must run
 * before Open: it stores the GameManager and computes the off-screen position. Open slides the
 * panel in, blurs the camera and darkens the background. BackToGame reverses this, resumes the
 * game, and clears _open only when the slide-out finishes. While the panel is open, Escape or a
 * tap outside the collider closes it, unless the help or encyclopedia scene is active. Those
 * scenes are loaded additively by coroutines, which hide the panel's buttons until the loaded
 * manager raises OnExit.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : BaseInputHandler
{
    [SerializeField] private BoxCollider2D BoxCollider;
    [SerializeField] private Camera HudCamera;
    [SerializeField] private SpriteRenderer BgBlack;
    private GameManager _gameManager;
    public GameObject LoadingIcon;
    public GameObject HamburgerMenu;

    public GameObject ButtonsWrapper;

    public UI.ButtonWithDownState AchievementsButton;

    public bool IsOpen => _open;

    private bool _encActive;
    private bool _helpActive;
    
    private Vector3 _hiddenPosition;
    private Vector3 _finalPosition;
    /// <summary>
    /// Set true at the start of Open but false only when the slide-out tween completes, so Open
    /// called during a slide-out returns early.
    /// </summary>
    private bool _open;
    
    
    /// <summary>
    /// Kept so Escape can close the encyclopedia; it is null whenever no encyclopedia is open.
    /// </summary>
    private EncyclopediaManager _currentEncManager;

    public void Init(GameManager gameManager)
    {
        _gameManager = gameManager;
        gameObject.SetActive(false);
        // The position placed in the scene is the slid-in target and must be captured before the
        // panel is moved away.
        _finalPosition = transform.position;
        _hiddenPosition = _finalPosition;
        // Viewport x of 1 is the HUD camera's right edge; the panel is parked 740 world units
        // beyond it, keeping its y and z.
        _hiddenPosition.x = HudCamera.ViewportToWorldPoint(new Vector3(1f, 0f, 1f)).x + 740f;
        transform.position = _hiddenPosition;
        AchievementsButton.Disable();
    }

    public override bool HandleInput(Vector2 inputPos, Vector3 inputHUD, Vector3 inputWorld, bool begun, bool moved, bool ended)
    {
        // While help is shown, all input is swallowed here and the pause panel does not react.
        if (_helpActive)
        {
            return true;
        }
        
        if (_encActive)
        {
            // Escape asks the open encyclopedia to exit; the pause panel itself stays open.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (_currentEncManager != null)
                {
                    _currentEncManager.Exit();
                }
            }
            return true;
        }
        
        
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            BackToGame();
            return true;
        }
        if (begun)
        {
            // Only a press that begins outside the collider's bounds, tested in HUD space, closes
            // the panel.
            if (!BoxCollider.bounds.Contains(inputHUD))
            {
                BackToGame();
            }
        }

        return true;
    }

    public void Open(bool stayHidden = false)
    {
        if (_open)
        {
            return;
        }
        _open = true;
        gameObject.SetActive(true);
        // OpenEnc passes true to pause, blur and darken without sliding the panel or showing its
        // buttons.
        if (!stayHidden)
        {
            // Kills any slide-out still running, whose OnComplete would otherwise deactivate the
            // object and reset _open after this Open.
            transform.DOKill();
            transform.DOMove(_finalPosition, 0.1f);
            
            ButtonsWrapper.gameObject.SetActive(true);
            _gameManager.LeftInfoPanel.Close(0.1f);
        }
        
        _gameManager.CameraMovement.Blur();
        
        // The overlay is reset to fully transparent first, so the 0.1 s fade always runs from zero
        // to 60 % alpha.
        BgBlack.color = Color.clear;
        BgBlack.DOFade(0.6f, 0.1f);
    }

    public void BackToGame()
    {
        if (!_open)
        {
            return;
        }
        _gameManager.CameraMovement.UnBlur();
        _gameManager.ResumeGamePauseMenu();
        BgBlack.DOFade(0f, 0.1f);
        transform.DOMove(_hiddenPosition, 0.1f).OnComplete(() =>
        {
            gameObject.SetActive(false);
            _open = false;
        });
    }

    public void RestartGame()
    {
        // Restarting counts as breaking the streak, and the profile is saved before the Cards
        // scene reloads.
        SaveManager.CurrentStreak = 0;
        SaveManager.SaveProfile();
        SceneManager.LoadScene("Cards");
    }

    public void ExitToMenu()
    {
        // The run is saved before leaving so the menu can offer Continue.
        _gameManager.Save();
        SceneManager.LoadScene("MainMenu");
    }

    public void ShowAchievements()
    {
        BeeServices.ShowAchievements();
    }

    public void ShowEncyclopedia()
    {
        StartCoroutine(LoadEncyclopediaRoutine());
    }

    public void OpenEnc(int id)
    {
        // Opens the encyclopedia at the given id, and backToGame closes the pause state once it
        // exits. OpenEncTP does the same with the tipping-point flag set.
        Open(true);
        StartCoroutine(LoadEncyclopediaRoutine(id, false, true));
    }

    public void OpenEncTP(int index)
    {
        Open(true);
        StartCoroutine(LoadEncyclopediaRoutine(index, true, true));
    }

    public void ResetAchievements()
    {
        BeeServices.ResetAchievements();
    }
    
    public void ShowHelp()
    {
        StartCoroutine(LoadHelpRoutine());
    }

    IEnumerator LoadHelpRoutine()
    {
        // Set before the scene load so HandleInput ignores input for the whole routine.
        _helpActive = true;
        ButtonsWrapper.gameObject.SetActive(false);
        HamburgerMenu.gameObject.SetActive(false);
        
        
        LoadingIcon.SetActive(true);
        LoadingIcon.transform.DORotate(Vector3.forward * 360f, 0.3f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental);
        yield return SceneManager.LoadSceneAsync("Help", LoadSceneMode.Additive);
        
        LoadingIcon.transform.DOKill();
        LoadingIcon.SetActive(false);
        
        var help = SceneManager.GetSceneByName("Help");
        foreach (var go in help.GetRootGameObjects())
        {
            // The true argument lets GetComponentInChildren also find a HelpManager on an inactive
            // object.
            var manager = go.GetComponentInChildren<HelpManager>(true);
            if (manager != null)
            {
                // If no HelpManager is found, the buttons are restored at once.
                yield return Utility.WaitUntilEvent(manager.OnExit);
                break;
            }
        }
        
        ButtonsWrapper.gameObject.SetActive(true);
        HamburgerMenu.gameObject.SetActive(true);
        _helpActive = false;
    }
    

    IEnumerator LoadEncyclopediaRoutine(int id = -1, bool tippingpoint = false, bool backToGame = false)
    {
        // Guards against a second load, for example from a double tap, while an encyclopedia is
        // already open.
        if (_encActive) yield break;
        _encActive = true;
        ButtonsWrapper.gameObject.SetActive(false);
        HamburgerMenu.gameObject.SetActive(false);
        
        
        LoadingIcon.SetActive(true);
        LoadingIcon.transform.DORotate(Vector3.forward * 360f, 0.3f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental);
        yield return SceneManager.LoadSceneAsync("Encyclopedia", LoadSceneMode.Additive);
        Scene enc = SceneManager.GetSceneByName("Encyclopedia");
        GameObject[] objects = enc.GetRootGameObjects();
        
        LoadingIcon.transform.DOKill();
        LoadingIcon.SetActive(false);

        foreach (GameObject go in objects)
        {
            // Reassigned for every root object, so it stays null if no root holds an
            // EncyclopediaManager.
            _currentEncManager = go.GetComponentInChildren<EncyclopediaManager>(true);
            if (_currentEncManager != null)
            {
                // The default id of -1 shows the encyclopedia's own starting view without calling
                // OpenEncId.
                if (id >= 0)
                {
                    yield return null;
                    _currentEncManager.OpenEncId(id, tippingpoint);
                }
                yield return Utility.WaitUntilEvent(_currentEncManager.OnExit);
                break;
            }
        }

        ButtonsWrapper.gameObject.SetActive(true);
        HamburgerMenu.gameObject.SetActive(true);
        _encActive = false;
        _currentEncManager = null;
        // Only the OpenEnc and OpenEncTP paths close the pause state when the encyclopedia exits.
        if (backToGame)
        {
            BackToGame();
        }
    }
}
