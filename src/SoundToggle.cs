/*
 * Mutes or unmutes one audio channel and mirrors that state on whichever visuals are assigned. The
 * Volume property sends reads and writes to the sound or music setting chosen by AudioType. Start
 * draws the current state. Toggle switches the volume between 0 and 1, redraws, then fires
 * RefreshAudioEvent so listeners can apply the new volume.
 */
using DG.Tweening;
using I2.Loc;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class SoundToggle : MonoBehaviour
{
    public Sprite SpriteOn;
    public Sprite SpriteOff;
    public Image Image;
    public SpriteRenderer SpriteRenderer;
    public UnityEngine.UI.Button Button;
    public ButtonWithDownState ButtonHUD;
    public Color ColorOn;
    public Color ColorOff;
    public AudioType AudioType;
    [FormerlySerializedAs("UpdateAudioEvent")]
    public UnityEvent RefreshAudioEvent;

    private bool _buttonOn = true;
    
    /// <summary>
    /// For any AudioType other than Sound or Music, reads give 1 and writes are dropped. Toggle
    /// therefore always takes the muting branch and shows the off graphic.
    /// </summary>
    private float Volume
    {
        get
        {
            switch (AudioType)
            {
                case AudioType.Sound:
                    return GameSettings.SoundVolume;
                case AudioType.Music:
                    return GameSettings.MusicVolume;
                default:
                    return 1f;
            }
        }
        set
        {
            switch (AudioType)
            {
                case AudioType.Sound:
                    GameSettings.SoundVolume = value;
                    break;
                case AudioType.Music:
                    GameSettings.MusicVolume = value;
                    break;
            }
        }
    }

    private void Start()
    {
        UpdateGFX(Volume > 0);
    }

    public void Toggle()
    {
        // Any positive volume counts as on, so a stored 0.4 toggles to 0. From 0 the volume
        // returns to a full 1, not to the earlier 0.4.
        if (Volume > 0)
        {
            Volume = 0;
            UpdateGFX(false);
        }
        else
        {
            Volume = 1;
            UpdateGFX(true);
        }
        
        Debug.Log("refreshing audio");
        RefreshAudioEvent.Invoke();
    }
    
    /// <summary>
    /// Each target is optional and is updated only when assigned, so one component can drive a UI
    /// Image, a world SpriteRenderer, or both.
    /// </summary>
    private void UpdateGFX(bool on)
    {
        _buttonOn = true;
        var sprite = on ? SpriteOn : SpriteOff;
        var color = on ? ColorOn : ColorOff;

        if (Image != null)
        {
            Image.sprite = sprite;
        }
        if (SpriteRenderer != null)
        {
            SpriteRenderer.sprite = sprite;
        }
        if (Button != null)
        {
            // Button.colors is a struct copy, so it is edited and then assigned back. Setting the
            // selected colour as well keeps the tint while the button stays selected after a
            // click.
            var colors = Button.colors;
            colors.normalColor = color;
            colors.selectedColor = color;
            Button.colors = colors;
        }
        if (ButtonHUD != null)
        {
            ButtonHUD.ChangeColor(color);
        }
    }
}
