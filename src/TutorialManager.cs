/*
 * Runs step-by-step tutorials. Each sequence is an array of TutorialPart entries that one
 * coroutine plays in turn, moving a highlight mask, showing a text with a bee sprite, and waiting
 * for the text to be clicked. Start picks the intro or hardcore sequence from the GameSettings and
 * SaveManager flags, or turns itself off when that sequence was already seen. The Start*Tutorial
 * methods trigger the later sequences, each marking its flag before it plays. HandleInput reports
 * TutorialOn, PauseTutorials and ResumeTutorials hold the routine between parts, and the object
 * deactivates when a sequence ends.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialManager : BaseInputHandler
{
    public GameObject WorldOverlay;
    public GameObject HudOverlay;
    public GameObject Mask;
    public GameObject Mask2;

    public GameObject MaskHud;
    public GameObject Bee;
    public GameObject BeeHud;
    public CameraMovement CameraMovement;

    public TimeManager TimeManager;
    public TutorialPart[] Parts;
    public TutorialPart[] EventParts;
    public TutorialPart[] PplParts;
    public TutorialPart[] DestroyParts;
    public TutorialPart[] WinParts;
    public TutorialPart[] HCIntroParts;
    public TutorialPart[] HCDestroyParts;

    /// <summary>
    /// Checked only after a part is clicked through, so a pause set during a part takes effect when
    /// that part ends.
    /// </summary>
    bool _pauseTutorials;
    /// <summary>
    /// Set when a sequence starts, cleared while paused and set again on resume; HandleInput
    /// returns it.
    /// </summary>
    bool TutorialOn;
    public UnityEvent OnEndEvent;

    public SpriteRenderer IndustryArrow;

    void Start()
    {
        // If the current mode's sequence was already seen, the object turns off and returns before
        // it registers as an input handler.
        if ((!GameSettings.HardcoreModeOn && SaveManager.SeenTutorial.IntroPart) ||
            (GameSettings.HardcoreModeOn && SaveManager.SeenTutorial.HC))
        {
            TutorialOn = false;
            gameObject.SetActive(false);
            return;
        }
        else if (!GameSettings.HardcoreModeOn && !SaveManager.SeenTutorial.IntroPart)
        {
            StartCoroutine(TutorialRoutine(Parts));
        }
        else if (GameSettings.HardcoreModeOn && !SaveManager.SeenTutorial.HC)
        {
            StartHCTutorial();
        }

        // OnDisable removes this registration again.
        InputManager.Instance.RegisterInputHandler(this, 99);
        // The industry arrow starts fully transparent; ShowIndustryArrow and HideIndustryArrow
        // fade its alpha.
        IndustryArrow.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    }

    void OnDisable()
    {
        if (InputManager.Instance != null)
        {
            InputManager.Instance.RemoveInputHandler(this);
        }
    }

    public bool TutorialSeen()
    {
        return SaveManager.SeenTutorial.IntroPart;
    }

    public bool EventTutorialSeen()
    {
        // Counts as seen only when both the event tip and the people tip have been shown.
        return SaveManager.SeenTutorial.Event && SaveManager.SeenTutorial.People;
    }

    public bool DestroyTutorialSeen()
    {
        return SaveManager.SeenTutorial.Destroy;
    }

    public bool WinTutorialSeen()
    {
        return SaveManager.SeenTutorial.Win;
    }

    public bool HCTutorialSeen()
    {
        return SaveManager.SeenTutorial.HC;
    }

    public bool HCDestroyTutorialSeen()
    {
        return SaveManager.SeenTutorial.HCDestroy;
    }

    public void DisableTutorial()
    {
        // Marks every normal-mode flag as seen, while the hardcore flags change only in hardcore
        // mode. This method doesn't call SaveManager.SaveProfile.
        SaveManager.SeenTutorial.IntroPart = true;
        SaveManager.SeenTutorial.Event = true;
        SaveManager.SeenTutorial.People = true;
        SaveManager.SeenTutorial.Destroy = true;
        SaveManager.SeenTutorial.Win = true;

        if (GameSettings.HardcoreModeOn)
        {
            SaveManager.SeenTutorial.HC = true;
            SaveManager.SeenTutorial.HCDestroy = true;
        }
    }

    public void ShowIndustryArrow()
    {
        IndustryArrow.DOFade(1.0f, 0.2f);
    }

    public void HideIndustryArrow()
    {
        IndustryArrow.DOFade(0.0f, 0.1f);
    }

    IEnumerator TutorialRoutine(TutorialPart[] parts)
    {
        // Every sequence hides the upper buttons and time panel and stops the timer; the end of
        // the routine shows the panel and the upper buttons again.
        TimeManager.HideUpperButtons();
        HideTimePanel();
        TimeManager.StopTimerTutorial();

        // Set for every sequence, whichever parts array was passed in.
        SaveManager.SeenTutorial.IntroPart = true;

        TutorialOn = true;

        foreach (var part in parts)
        {
            // All texts are hidden first so that only the current part's text appears.
            part.Text.gameObject.SetActive(false);
        }

        foreach (var tutorialPart in parts)
        {
            GameObject mask = Mask;
            // The world mask is collapsed at the start of every part; only world parts without
            // Mask2 scale it back up below.
            Mask.transform.localScale = Vector3.zero;
            GameObject bee;
            // HUD parts use the HUD overlay, mask and bee, and world parts use the world overlay
            // and bee, with Mask2 as an optional other mask.
            if (tutorialPart.InHud)
            {
                mask = MaskHud;
                HudOverlay.SetActive(true);
                WorldOverlay.SetActive(false);
                bee = BeeHud;
                Bee.SetActive(false);
            }
            else
            {
                if (tutorialPart.UseMask2)
                {
                    mask = Mask2;
                    Mask.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.OutCirc);
                }

                HudOverlay.SetActive(false);
                WorldOverlay.SetActive(true);
                bee = Bee;
                BeeHud.SetActive(false);
            }


            // A TargetMask transform takes priority over MaskPos and is followed in world space,
            // while MaskPos is a local position.
            if (tutorialPart.TargetMask != null)
            {
                mask.transform.DOMove(tutorialPart.TargetMask.position, 0.4f).SetEase(Ease.OutCirc);
            }
            else
            {
                mask.transform.DOLocalMove(tutorialPart.MaskPos, 0.4f).SetEase(Ease.OutCirc);
            }
            mask.transform.DOScale(tutorialPart.MaskScale1, 0.4f).SetEase(Ease.OutCirc);
            // The camera zoom gets 0.5 s to finish before the text appears, and the 0.15 s wait
            // below applies to every part.
            if (tutorialPart.TargetCam)
            {
                CameraMovement.ZoomTo(tutorialPart.TargetCam.position, 0.5f, null);
                yield return new WaitForSeconds(0.5f);
            }

            yield return new WaitForSeconds(0.15f);

            tutorialPart.Text.Activate();


            tutorialPart.Text.GetComponent<TMPro.TextMeshPro>().DOFade(1f, 0.1f).SetEase(Ease.OutCirc);

            var pos = tutorialPart.Text.transform.position;
            var text = tutorialPart.Text.GetComponent<TMPro.TextMeshPro>();
            // The bee's x is the text's right end for left alignment, its pivot for right
            // alignment and its middle otherwise. It is then pulled back 30 in the HUD or 10 in
            // the world and raised 10, so left-aligned world text 200 wide at x 0 puts the bee at
            // x 190.
            pos.x += text.alignment == TMPro.TextAlignmentOptions.Left ? text.preferredWidth :
                     text.alignment == TMPro.TextAlignmentOptions.Right ? 0 : text.preferredWidth / 2;
            pos.x -= tutorialPart.InHud ? 30 : 10;
            pos.y += 10;
            // OverrideBeePos replaces the computed spot with BeePos.
            bee.transform.localPosition = tutorialPart.OverrideBeePos ? tutorialPart.BeePos : pos;
            bee.SetActive(true);
            // Old tweens are killed first so that a previous part's shake doesn't keep moving the
            // bee.
            bee.transform.DOKill();
            bee.transform.DOShakePosition(0.8f, 10, 10, 90, false, true);
            SoundManager.PlayRandom(EAudioClipGroup.bzz2);
            var beerendr = bee.GetComponent<SpriteRenderer>();
            if (tutorialPart.FlipBeeX) {
                beerendr.flipX = true;
            }
            beerendr.DOFade(1f, 0.1f).SetEase(Ease.OutCirc);
            // The routine waits here until the text's OnClick fires, then runs the part's OnEnd
            // callbacks before fading out.
            yield return Utility.WaitUntilEvent(tutorialPart.Text.OnClick);

            tutorialPart.OnEnd.Invoke();

            tutorialPart.Text.GetComponent<TMPro.TextMeshPro>().DOFade(0f, 0.1f).SetEase(Ease.OutCirc);
            beerendr.DOFade(0f, 0.1f).SetEase(Ease.OutCirc);
            yield return new WaitForSeconds(0.1f);
            tutorialPart.Text.gameObject.SetActive(false);
            bee.SetActive(false);
            // flipX is reset because later parts reuse the same bee renderer.
            beerendr.flipX = false;

            // While paused, the HUD overlay is hidden, Mask is scaled to 2000 and TutorialOn is
            // false. On resume, Mask collapses to zero and TutorialOn is set again.
            while (_pauseTutorials)
            {
                HudOverlay.SetActive(false);
                Mask.transform.localScale = Vector3.one * 2000;
                TutorialOn = false;
                yield return null;
                if (!_pauseTutorials)
                {
                    Mask.transform.localScale = Vector3.zero;
                    TutorialOn = true;
                }
            }
        }
        ShowTimePanel();
        ShowHamburger();
        OnEndEvent.Invoke();
        HudOverlay.SetActive(false);
        // Deactivating triggers OnDisable, which unregisters the input handler.
        gameObject.SetActive(false);
    }

    public void StartDestroyTutorial(Vector3 target)
    {
        // The flag is set before the coroutine starts, so this sequence runs once until its flag
        // is reset, and a second call while it plays returns here.
        if (GameSettings.HardcoreModeOn || SaveManager.SeenTutorial.Destroy)
        {
            return;
        }

        gameObject.SetActive(true);
        SaveManager.SeenTutorial.Destroy = true;
        // Every destroy part's MaskPos is overwritten with the target, so all of them point the
        // mask at the given position.
        foreach (var tutorialPart in DestroyParts)
        {
            tutorialPart.MaskPos = target;
        }

        StartCoroutine(TutorialRoutine(DestroyParts));
    }

    public void StartEventTipTutorial(Vector3 target)
    {
        if (GameSettings.HardcoreModeOn || SaveManager.SeenTutorial.Event)
        {
            return;
        }

        gameObject.SetActive(true);
        SaveManager.SeenTutorial.Event = true;
        foreach (var tutorialPart in EventParts)
        {
            tutorialPart.MaskPos = target;
        }


        StartCoroutine(TutorialRoutine(EventParts));
    }

    public void StartPplStarvingTipTutorial(Vector3 target)
    {
        if (GameSettings.HardcoreModeOn || SaveManager.SeenTutorial.People)
        {
            return;
        }

        gameObject.SetActive(true);
        SaveManager.SeenTutorial.People = true;
        foreach (var tutorialPart in PplParts)
        {
            tutorialPart.MaskPos = target;
        }

        StartCoroutine(TutorialRoutine(PplParts));
    }

    public void StartWinTutorial(Transform target)
    {
        if (GameSettings.HardcoreModeOn || SaveManager.SeenTutorial.Win)
        {
            return;
        }

        gameObject.SetActive(true);
        SaveManager.SeenTutorial.Win = true;
        foreach (var tutorialPart in WinParts)
        {
            // The win sequence follows a Transform through TargetMask instead of a fixed MaskPos.
            tutorialPart.TargetMask = target;
        }

        StartCoroutine(TutorialRoutine(WinParts));
    }

    public void StartHCTutorial()
    {
        // Reverses the mode check used by the normal-mode starters: this sequence runs only in
        // hardcore mode.
        if (!GameSettings.HardcoreModeOn || SaveManager.SeenTutorial.HC)
        {
            return;
        }

        gameObject.SetActive(true);
        SaveManager.SeenTutorial.HC = true;

        StartCoroutine(TutorialRoutine(HCIntroParts));
    }

    public void StartHCDestroyTutorial(Vector3 target)
    {
        if (!GameSettings.HardcoreModeOn || SaveManager.SeenTutorial.HCDestroy)
        {
            return;
        }

        gameObject.SetActive(true);
        SaveManager.SeenTutorial.HCDestroy = true;
        foreach (var tutorialPart in HCDestroyParts)
        {
            tutorialPart.MaskPos = target;
        }

        StartCoroutine(TutorialRoutine(HCDestroyParts));
    }

    public void ShowTimePanel()
    {
        TimeManager.ShowTimePanel();
    }

    public void HideTimePanel()
    {
        TimeManager.HideTimePanel();
    }

    public void PauseTutorials()
    {
        _pauseTutorials = true;
    }

    public void ShowHamburger()
    {
        TimeManager.ShowUpperButtons();
    }

    public void ResumeTutorials()
    {
        _pauseTutorials = false;
    }

    public override bool HandleInput(Vector2 inputPos, Vector3 inputHUD, Vector3 inputWorld, bool begun,
        bool moved, bool ended)
    {
        // The input values are ignored; the result depends only on whether a sequence is running
        // and not paused.
        return TutorialOn;
    }

    /// <summary>
    /// Editor helper that appends a part to EventParts, copying its mask position and scale from
    /// Mask2.
    /// </summary>
    [ContextMenu("AddMaskNow")]
    public void AddMaskPartNow()
    {
        // Arrays can't grow, so a copy is built with the new part and assigned back.
        var list = new System.Collections.Generic.List<TutorialPart>(EventParts);
        var part = new TutorialPart();
        part.MaskPos = Mask2.transform.position;
        part.MaskScale1 = Mask2.transform.localScale;
        list.Add(part);
        EventParts = list.ToArray();
    }

    [ContextMenu("AddMaskToLast")]
    public void AddMaskToLast()
    {
        // Writes Mask's current position and scale into the last intro part. Parts must not be
        // empty, or the index throws.
        var part = Parts[Parts.Length - 1];
        part.MaskPos = Mask.transform.position;
        part.MaskScale1 = Mask.transform.localScale;
    }
}
