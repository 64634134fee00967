/*
 * Shows the end-of-game panel over a blurred board and records the result. Open fills the texts
 * and colors, saves a win, unlocks achievements, submits the score, then starts two coroutines.
 * TipTextRoutine cycles the tip text, and MoveCard clones the final card into the panel. MoveCard
 * stores the original and the clone in OldCard and NewCard. SwitchToEye later toggles between them
 * to hide or show the panel. The button handlers reload scenes, open the leaderboard chosen at win
 * time, or share a screenshot.
 */
using System.Collections;
using System.IO;
using DG.Tweening;
using I2.Loc;
using NativeShareNamespace;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameEndManager : MonoBehaviour
{
    [SerializeField] private Transform cardTransform;
    [SerializeField] private TextMeshPro youWinLose;
    [SerializeField] private TextMeshPro topText;
    [SerializeField] private TextMeshPro tipTextfield;
    [SerializeField] private TextMeshPro seasonsText;
    [SerializeField] private TextMeshPro bottomText;
    [SerializeField] private ButtonWithDownState eyeButton;
    [SerializeField] private SpriteRenderer bg;
    [SerializeField] private SpriteRenderer divider1;
    [SerializeField] private SpriteRenderer divider2;
    [SerializeField] private GameObject HcModeIndicator;
    [SerializeField] private Selectable share;
    [SerializeField] private ButtonWithDownState leaderboards;

    [SerializeField] private Color WinColor;
    [SerializeField] private Color LoseColor;

    /// <summary>
    /// Set only on a win from the winning card's sector; after a loss it keeps its default enum
    /// value, which ShowLeaderboards then uses.
    /// </summary>
    private LeaderboardNames _winBoard;
    private bool _gameWon;
    private bool _eyeOn;
    private GameManager _manager;

    /// <summary>
    /// Built once in Open and read repeatedly by TipTextRoutine; the routine alternates the two
    /// strings.
    /// </summary>
    private string tipText;
    private string streakText;

    /// <summary>
    /// OldCard is the real card left on the board, and NewCard is its clone shown in the panel.
    /// MoveCard assigns both before its first yield, so they are set by the time Open returns.
    /// </summary>
    private GameObject OldCard;
    private GameObject NewCard;

    /// <summary>
    /// Expects endCard to be an UpgradeCard when win is true, since both win blocks cast it and
    /// read Data.Id. rounds feeds the time text, the round-count achievements and the leaderboard
    /// score.
    /// </summary>
    public void Open(GameManager gameManager, CardBase endCard, bool win, float rounds, string message, string easterEggString)
    {
        gameObject.SetActive(true);
        _manager = gameManager;
        gameManager.CameraMovement.Blur();
        // The ternary yields a key, and assigning the LocalizedString to text gives the translated
        // string for that key.
        LocalizedString winLoseText = win ? "you_win" : "you_lose";
        youWinLose.text = winLoseText;

        if (win)
        {
            UpgradeCard card = endCard as UpgradeCard;
            LocalizedString winTip = "win_tip";
            // A non-blank easter egg string replaces the localized win tip.
            tipText = string.IsNullOrWhiteSpace(easterEggString) ? (string)winTip : easterEggString;

            SaveManager.SetGameWon();

            SaveManager.AddWinCard(card.Data.Id);
            SaveManager.SaveProfile();
        }
        else
        {
            LocalizedString tip = "tip";
            // Random.Range with ints excludes the upper bound, so the key runs from lose_tip1 to
            // lose_tip12; a roll of 7 gives lose_tip7.
            LocalizedString loseTip = "lose_tip" + Random.Range(1, 13);
            tipText = "<#FFFFFF>" + (string)tip + "</color>" + (string)loseTip;
        }

        HcModeIndicator.SetActive(GameSettings.HardcoreModeOn);
        _gameWon = win;

        // Cleared so the field stays blank during the routine's initial two-second wait.
        tipTextfield.text = string.Empty;
        LocalizedString streak = "streak";
        LocalizedString streakMax = "streak_max";
        streakText = (string)streak + ": " + SaveManager.CurrentStreak +
                     "\n" + (string)streakMax + ": " + SaveManager.MaxStreak;
        StartCoroutine(TipTextRoutine());

        LocalizedString endTime = "end_time";
        // Each # in the localized text becomes rounds with one decimal; 12 rounds prints as 12.0.
        seasonsText.text = endTime.ToString().Replace("#", $"{rounds:0.0}");
        LocalizedString resultText = win ? "win_text" : "lost_text";
        topText.text = resultText;
        bottomText.text = message;

        var color = win ? WinColor : LoseColor;
        youWinLose.color = color;
        seasonsText.color = color;
        // Color.clear has zero alpha, and DOFade tweens only alpha, so the background fades to
        // black at 80% over 0.3 seconds.
        bg.color = Color.clear;
        bg.DOFade(0.8f, 0.3f);

        divider1.color = color;
        divider2.color = color;

        // Both are turned off on every open, win or loss.
        share.gameObject.SetActive(false);
        leaderboards.Disable();

        if (win)
        {
            SaveManager.GamesWon++;
            var winCard = endCard as UpgradeCard;
            
            BeeServices.UnlockAchievement(AchievementNames.ClimateWinner);

            if (GameSettings.HardcoreModeOn)
            {
                BeeServices.UnlockAchievement(AchievementNames.WinHardcore);
                // The hardcore threshold is 80 rounds. The normal Win60Rounds threshold is 60.
                if (rounds <= 80)
                    BeeServices.UnlockAchievement(AchievementNames.WinHardcore80Rounds);
            }
            
            if (rounds <= 60)
                BeeServices.UnlockAchievement(AchievementNames.Win60Rounds);
            // Each threshold is checked on its own, so a 55-round win unlocks Win60Rounds and Win90Rounds
            // together.
            if (rounds <= 90)
                BeeServices.UnlockAchievement(AchievementNames.Win90Rounds);
            // These checks also overlap. A last tipping point of 0 unlocks WinBefore3rdPoint,
            // WinBefore2ndPoint and WinBefore1stPoint.
            if (gameManager.EmissionCard.GetLastTippingPoint() < 3)
                BeeServices.UnlockAchievement(AchievementNames.WinBefore3rdPoint);
            if (gameManager.EmissionCard.GetLastTippingPoint() < 2)
                BeeServices.UnlockAchievement(AchievementNames.WinBefore2ndPoint);
            if (gameManager.EmissionCard.GetLastTippingPoint() < 1)
                BeeServices.UnlockAchievement(AchievementNames.WinBefore1stPoint);
            if (gameManager.EmissionCard.GetLastTippingPoint() >= 7)
                BeeServices.UnlockAchievement(AchievementNames.WinDespite7thPoint);

            if (winCard.Data.Id == gameManager.InitData.Industry22Id)
                BeeServices.UnlockAchievement(AchievementNames.WinIndustry);
            if (winCard.Data.Id == gameManager.InitData.Ecosystems22Id)
                BeeServices.UnlockAchievement(AchievementNames.WinEcosystems);
            if (winCard.Data.Id == gameManager.InitData.EcosymbiosisId)
                BeeServices.UnlockAchievement(AchievementNames.WinEcosymbiosis);
            if (winCard.Data.Id == gameManager.InitData.NewPlanetId)
                BeeServices.UnlockAchievement(AchievementNames.WinNewPlanet);
            if (winCard.Data.Id == gameManager.InitData.NoTechId)
                BeeServices.UnlockAchievement(AchievementNames.WinNoTech);
            if (winCard.Data.Id == gameManager.InitData.ThermostatId)
                BeeServices.UnlockAchievement(AchievementNames.WinThermostat);

            // In hardcore mode the score goes to the HC board for the sector, so normal and
            // hardcore times are ranked apart.
            LeaderboardNames leaderboardName = GetLeaderboardName(winCard.Data.SectorType);
            BeeServices.SubmitScore(leaderboardName, rounds);
            _winBoard = leaderboardName;
            
            // Both of these require a win within 90 rounds plus the named card still on the board
            // at the end.
            if (rounds <= 90 && gameManager.IsCardOnBoard(gameManager.InitData.GeneticsId))
            {
                BeeServices.UnlockAchievement(AchievementNames.WinGenetics);
            }
            
            if (rounds <= 90 && gameManager.IsCardOnBoard(gameManager.InitData.VRId))
            {
                BeeServices.UnlockAchievement(AchievementNames.WinVR);
            }
            
            if (gameManager.RoundsWith3Fracking >= 50)
            {
                BeeServices.UnlockAchievement(AchievementNames.WinFracking);
            }
            
            if (!gameManager.Industry20Destroyed)
            {
                BeeServices.UnlockAchievement(AchievementNames.Win20thCentury);
            }
        }

        // Runs for wins and losses, after every unlock and score submission above.
        BeeServices.SaveStats();
        StartCoroutine(MoveCard(endCard, gameManager));
    }

    private LeaderboardNames GetLeaderboardName(ESectorType winCardSector)
    {
        switch (winCardSector)
        {
            case ESectorType.Industry:
                return GameSettings.HardcoreModeOn ? LeaderboardNames.HCIndustry : LeaderboardNames.IndustryWinLeaderboard;
            case ESectorType.People:
                return GameSettings.HardcoreModeOn ? LeaderboardNames.HCPeople : LeaderboardNames.PeopleWinLeaderboard;
            case ESectorType.Ecosystems:
                return GameSettings.HardcoreModeOn ? LeaderboardNames.HCEcosystems : LeaderboardNames.EcosystemsWinLeaderboard;
            case ESectorType.Science:
                return GameSettings.HardcoreModeOn ? LeaderboardNames.HCScience : LeaderboardNames.ScienceWinLeaderboard;
            // Any sector outside the four returns the normal Industry board, even in hardcore
            // mode.
            default:
                return LeaderboardNames.IndustryWinLeaderboard;
        }
    }

    /// <summary>
    /// After two seconds it types the streak text for 5 seconds, then the tip for 9, ten times.
    /// That ends 142 seconds in, leaving the tip shown.
    /// </summary>
    private IEnumerator TipTextRoutine()
    {
        yield return new WaitForSeconds(2);

        for (int i = 10; i > 0; i--)
        {
            tipTextfield.text = string.Empty;
            tipTextfield.DOText(streakText, 1).SetEase(Ease.Linear);
            yield return new WaitForSeconds(5);
            tipTextfield.text = string.Empty;
            tipTextfield.DOText(tipText, 1).SetEase(Ease.Linear);
            yield return new WaitForSeconds(9);
        }
    }

    /// <summary>
    /// Shows the clone in the panel instead of moving the real card. The board card stays intact
    /// for SwitchToEye.
    /// </summary>
    private IEnumerator MoveCard(CardBase card, GameManager gameManager)
    {
        float tweenTime = 0.2f;
        // Called on the original as well as the clone, so both show a full timer whichever one is
        // visible.
        card.GetComponent<EventCard>()?.ShowTimerMax();

        OldCard = card.gameObject;
        var newCard = Instantiate(card.gameObject);
        card = newCard.GetComponent<CardBase>();
        card.GetComponent<EventCard>()?.ShowTimerMax();
        card.gameObject.SetActive(true);
        OldCard.SetActive(false);
        NewCard = card.gameObject;

        // The clone shrinks to nothing before it is reparented, so the jump to cardTransform is
        // hidden.
        card.transform.DOScale(Vector3.zero, tweenTime);
        yield return new WaitForSeconds(tweenTime);

        card.transform.parent = cardTransform;
        card.transform.localPosition = Vector3.zero;
        card.transform.localRotation = Quaternion.identity;

        // Every transform under the clone gets the UI layer, not just the root, so all its visible
        // parts render with the panel. GetComponentsInChildren includes the root itself.
        int layer = LayerMask.NameToLayer("UI");
        card.gameObject.layer = layer;
        foreach (Transform trans in card.GetComponentsInChildren<Transform>()) trans.gameObject.layer = layer;

        card.transform.DOScale(Vector3.one, tweenTime);
        yield return new WaitForSeconds(tweenTime);
        // Camera movement is re-enabled only after the clone has grown back to full size.
        gameManager.CameraMovement.SetCanMove(true);
    }

    public void PlayAgain()
    {
        SceneManager.LoadScene("Cards");
    }

    public void BackToMain()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void ShowLeaderboards()
    {
        BeeServices.ShowLeaderboard(_winBoard);
    }

    public void ShareScreenshot()
    {
        StartCoroutine(ShareScreenshotCoroutine());
    }

    private IEnumerator ShareScreenshotCoroutine()
    {
        // Hides the share button so it is left out of the captured image.
        share.gameObject.SetActive(false);
        // ReadPixels must run after the frame has rendered, or it captures an incomplete frame.
        yield return new WaitForEndOfFrame();
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();

        // The file name depends only on win or loss, so a later share with the same result
        // overwrites the earlier file.
        var screenshotName = _gameWon ? "beecarbonize_win.png" : "what_a_bummock.png";

        string filePath = Path.Combine(Application.temporaryCachePath, screenshotName);
        File.WriteAllBytes(filePath, texture.EncodeToPNG());

        // The PNG bytes are already on disk, so the texture is destroyed before sharing to free
        // its memory.
        Destroy(texture);
        new NativeShare().AddFile(filePath).Share();
    }

    /// <summary>
    /// Toggles a view of the bare board: the panel moves off screen, the real card replaces the
    /// clone, and the blur is removed. Calling it again reverses each step.
    /// </summary>
    public void SwitchToEye()
    {
        var pos = eyeButton.transform.position;
        _eyeOn = !_eyeOn;
        var position = transform.position;
        // A y of 9999 puts the panel far out of camera view; 0 brings it back.
        position.y = _eyeOn ? 9999 : 0;
        transform.position = position;
        // Restores the eye button's saved world position after the panel moved, so it stays where
        // the player can press it again.
        eyeButton.transform.position = pos;
        eyeButton.GetComponent<ButtonWithDownState>().RefreshPos();
        // Needs MoveCard to have already run, since OldCard and NewCard are set only there.
        OldCard.SetActive(_eyeOn);
        NewCard.SetActive(!_eyeOn);

        if (_eyeOn)
            _manager.CameraMovement.UnBlur();
        else
            _manager.CameraMovement.Blur();
        
        // The switcher gets the inverse of _eyeOn, so the icon shows which way the next press will
        // go.
        eyeButton.GetComponentInChildren<SpriteSwitcher>().Switch(!_eyeOn);
    }
}
