/*
 * Shows the general encyclopedia panel. ShowGeneral hides the card panel and types a title and
 * body text. When a list is given, it adds tipping-point events whose names appear only if
 * SaveManager lists them as discovered. Update rescales the panel on screen size changes with the
 * same rule as EncDetail.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Text;

public class EncDetailGeneral : MonoBehaviour
{
    public TextMeshPro Text;
    public EncDetail OtherDetail;

    public static Vector2 ReferenceResolution = new Vector2(1920, 1080);

    /// <summary>
    /// Is (0,0) at start, so the first Update always scales the panel.
    /// </summary>
    private Vector2 _lastResolution;

    public void ShowGeneral(string nametext, string content, List<EventCardSO> tippingPointEvents)
    {
        OtherDetail.gameObject.SetActive(false);
        gameObject.SetActive(true);

        // full card text
        StringBuilder sb = new StringBuilder();

        // DISPLAY CARD NAME
        sb.AppendLine(nametext);
        sb.AppendLine();

        // show content text
        sb.AppendLine(content);

        // Null skips the whole section; an empty list still prints the heading, with no entries
        // under it.
        if (tippingPointEvents != null)
        {
            sb.AppendLine();
            sb.AppendLine(EncDetail.Translate("enc/event_tipping_points") + ":");
            foreach (EventCardSO evt in tippingPointEvents)
            {
                string name = SaveManager.DiscoveredEvents.Contains(evt.Id) ? EncDetail.Translate(evt.NameLocKey)
                    : "??? <#777777>" + EncDetail.Translate("enc/undiscovered") + "</color>";
                sb.AppendLine("\t" + name);
            }
        }

        // display the text
        Text.text = string.Empty;
        // Stops an unfinished reveal before the new text is typed over 0.5 s.
        Text.DOKill();
        Text.DOText(sb.ToString(), 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        if (_lastResolution != new Vector2(Screen.width, Screen.height))
        {
            ChangeResolution();
        }
    }

    void ChangeResolution()
    {
        // landscape check
        float screenAspect = (float)Screen.width / Screen.height;
        float adj_factor = 0.77f;

        // Narrower than 16:9, it scales by width/1920 * 1080/height * 0.77; otherwise it uses a
        // flat 0.77.
        if (screenAspect < ReferenceResolution.x / ReferenceResolution.y)
        {
            float heightScale = ReferenceResolution.y / Screen.height;
            float scale = Screen.width / ReferenceResolution.x * heightScale * adj_factor;
            transform.localScale = Vector3.one * scale;
        }
        else
        {
            transform.localScale = Vector3.one * adj_factor;
        }

        _lastResolution = new Vector2(Screen.width, Screen.height);
    }
}
