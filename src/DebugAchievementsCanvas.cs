/*
 * Flashes a debug message about achievement and stat progress. Each Show method kills running
 * fades on the canvas group, fades it in over 0.1 s, sets the text and queues a fade-out; Start
 * hides the group and empties the text.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class DebugAchievementsCanvas : MonoBehaviour {
    public CanvasGroup CanvasGroup;
    public TextMeshProUGUI DebugText;

    private void Start() {
        CanvasGroup.alpha = 0;
        DebugText.text = "";
    }

    public void ShowAchievementIncremented(AchievementNames achievementName, int progress) {
        CanvasGroup.DOKill();
        CanvasGroup.DOFade(1, 0.1f);
        DebugText.text = "Incremented achievement " + achievementName + ", progress =  " + progress;
        // The fade-out is queued with a 4 s delay; a new message cancels the previous one.
        CanvasGroup.DOFade(0, 0.1f).SetDelay(4);
    }
    
    public void ShowAchievementComplete(AchievementNames achievementName) {
        CanvasGroup.DOKill();
        CanvasGroup.DOFade(1, 0.1f);
        DebugText.text = "Completed achievement " + achievementName;
        CanvasGroup.DOFade(0, 0.1f).SetDelay(4);
    }
    
    public void ShowStatIncremented(StatNames statName, int progress) {
        CanvasGroup.DOKill();
        CanvasGroup.DOFade(1, 0.1f);
        DebugText.text = "Incremented stat " + statName + ", progress =  " + progress;
        CanvasGroup.DOFade(0, 0.1f).SetDelay(4);
    }
}
