/*
 * A settings button that turns the tutorials on or off. Start reads the intro flag, UpdateGfx
 * shows the matching term and button colour, and each toggle writes the flags and saves the
 * profile.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class TutorialToggle : MonoBehaviour
{
    public Localize TextLocalization;
    [TermsPopup("")] public string TermTutActive;
    [TermsPopup("")] public string TermTutOff;

    public Color ColorActive;
    public Color ColorOff;
    public Button BgImage;

    bool _seenTut;

    void Start()
    {
        _seenTut = SaveManager.SeenTutorial.IntroPart;
        UpdateGfx();
    }

    void UpdateGfx()
    {
        // Seen means tutorials are off, so the off term and the off colour show.
        TextLocalization.Term = _seenTut ? TermTutOff : TermTutActive;
        ColorBlock cb = BgImage.colors;
        cb.normalColor = _seenTut ? ColorOff : ColorActive;
        BgImage.colors = cb;
    }

    public void SetSeenTutorial(bool seen)
    {
        // Hardcore flags aren't touched: only these five flags change before the profile is saved.
        SaveManager.SeenTutorial.IntroPart = seen;
        SaveManager.SeenTutorial.Event = seen;
        SaveManager.SeenTutorial.People = seen;
        SaveManager.SeenTutorial.Win = seen;
        SaveManager.SeenTutorial.Destroy = seen;

        SaveManager.SaveProfile();
    }

    public void ToggleTutorial()
    {
        _seenTut = !_seenTut;
        SetSeenTutorial(_seenTut);
        UpdateGfx();
    }
}
