/*
 * Fills the card-detail panel of the encyclopedia. ShowCard hides the general panel, types the
 * card's entry text into Text, and writes cost, time, bonuses, event effects and upgrade links
 * into EffectsText while adding up a scroll height for DetailScroll. Links in EffectsText carry
 * card ids. Update turns a click on one into EncFillContent.ShowDetail, which clicks that card's
 * list button and so calls ShowCard again. Update also rescales the panel whenever the screen size
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class EncDetail : MonoBehaviour
{
    public TextMeshPro Text;
    public TextMeshPro EffectsText;
    public UpgradeCardGFX DetailCard;
    public ColorSchemes Colors;
    public CardDataManagerSO CardData;
    public EncDetailGeneral OtherDetail;
    public EncScroller DetailScroll;
    public EncFillContent Content;
    public Camera Cam;

    public static Vector2 ReferenceResolution = new Vector2(1920, 1080);

    /// <summary>
    /// Starts at (0,0), so the first Update always runs ChangeResolution.
    /// </summary>
    private Vector2 _lastResolution;

    public void ShowCard(UpgradeCardSO data, SectorCardSO sector, List<int> discoveredCards)
    {
        OtherDetail.gameObject.SetActive(false);
        gameObject.SetActive(true);
        DetailCard.InitWithData(data, sector, Colors);
        DetailCard.Shine(true);

        // Base scroll height for a card with only the cost and time lines; each extra line below
        // adds lineHeight to it.
        float height = 1050f;
        float lineHeight = 55f;

        // full card text
        StringBuilder sb = new StringBuilder();


        // Only the sector's starting card gets the extra basic-card line. The # in its translated
        // text is replaced by the translated sector type.
        if (sector.StartingCard == data)
        {
            string st = Translate(sector.Type.ToString());
            sb.AppendLine(Translate("enc/basic_card").Replace("#", st));
            sb.AppendLine();
        }

        LocalizedString entry = data.NameLocKey.Replace("card_name", "card_enc_entry");
        sb.AppendLine(entry);

        string t = sb.ToString();
        // Skips retyping when the same text is shown again. The full text is set first so
        // ForceMeshUpdate can measure it. Any height over 730 pushes EffectsText down by that
        // much: a text 800 high gives a delta of 70 and a y of -347.
        if (Text.text != t)
        {
            Text.text = t;
            Text.ForceMeshUpdate();
            float delta = Text.textBounds.size.y - 730;
            if (delta < 0) delta = 0;
            EffectsText.transform.localPosition = new Vector3(EffectsText.transform.localPosition.x, -277f - delta, 0f);


            // display the text
            Text.text = string.Empty;
            // Kills a typing tween that is still running before the new 0.5 s reveal starts from
            // an empty string.
            Text.DOKill();
            Text.DOText(t, 0.5f);
        }

        // create new full card text
        sb = new StringBuilder();


        // DISPLAY UPGRADE COST
        string cost_str = Translate("enc/upgrade_cost") + ":  " + GetCostString(data.UpgradeCostBase);
        sb.AppendLine(cost_str);

        // DISPLAY UPGRADE TIME
        string time_str = Translate("enc/upgrade_time") + ":  " + data.UpgradeTime.ToString() + "s";
        sb.AppendLine(time_str);

        // DISPLAY UPGRADE BONUS
        if (!data.UpgradeBonus.Empty())
        {
            string bonus_str = Translate("enc/upgrade_bonus") + ":  " + GetCostString(data.UpgradeBonus);
            sb.AppendLine(bonus_str);
            height += lineHeight;
        }
        // Any nonzero emissions bonus gets a line, whether it is positive or negative.
        if (Mathf.Abs(data.UpgradeBonusEmissions) > 0)
        {
            string emissions_str = Translate("enc/upgrade_bonus_emissions") + ":  " + data.UpgradeBonusEmissions.ToString() + "<sprite=3>";
            sb.AppendLine(emissions_str);
            height += lineHeight;
        }

        // DISPLAY EVENTS
        if (data.EventChancesOnCreated != null && data.EventChancesOnCreated.Length > 0)
        {
            sb.AppendLine(Translate("enc/event_effects") + ":");
            height += lineHeight;
            foreach (EventChance chance in data.EventChancesOnCreated)
            {
                EventCardSO eData = CardData.GetEventData(chance.EventId);
                string added_str;
                // The chance is shown as a sign, not a number. For example, -0.08 rounds to -8 and
                // gives a green "--", -0.03 gives "-", 0 up to 0.04 gives a red "+", and 0.05 or
                // more gives "++".
                int per = Mathf.RoundToInt(chance.Chance * 100);
                if (per < -5)
                    added_str = "<#00FF00>--</color>";
                else if (per < 0)
                    added_str = "<#00FF00>-</color>";
                else if (per < 5)
                    added_str = "<#FF0000>+</color>";
                else
                    added_str = "<#FF0000>++</color>";

                string eff = "\t" + Translate(eData.NameLocKey) + " <size=+18><voffset=-0.1em>" + added_str + "</voffset></size>";
                sb.AppendLine(eff);
                height += lineHeight;
            }
        }

        // DISPLAY UPGRADES
        if (data.UpgradesTo != null && data.UpgradesTo.Length > 0)
        {
            if (data.ReplacedByUpgrade)
            {
                sb.AppendLine(Translate("enc/replaced_by") + ":");
            }
            else
            {
                sb.AppendLine(Translate("enc/upgrades_to") + ":");

            }
            height += lineHeight;

            // Each target adds a line. Only discovered targets become TMP links, and their link ID
            // is the card id that Update parses back.
            foreach (int id in data.UpgradesTo)
            {
                UpgradeCardSO card = CardData.GetCardData(id);
                bool discovered = discoveredCards.Contains(id);
                string st = discovered ? Translate(card.NameLocKey) : "??? <#777777>" + Translate("enc/undiscovered") + "</color>";

                height += lineHeight;

                // if discovered, clickable
                if (discovered)
                    sb.AppendLine("\t<link=\"" + id.ToString() + "\">" + st + "</link>");
                else
                    sb.AppendLine("\t" + st);
            }
        }

        // display the text
        EffectsText.text = sb.ToString();

        // Set before Init so the scroller is built with this card's height.
        DetailScroll.VSize = height;
        DetailScroll.Init();
    }

    /// <summary>
    /// Joins only the positive resource amounts with " + ". For example, Production 3 and Science 2
    /// give "3 &lt;sprite=0&gt; + 2 &lt;sprite=2&gt;"; all-zero or negative amounts give an empty
    /// string.
    /// </summary>
    private string GetCostString(Resources resources)
    {
        string cost = string.Empty;
        if (resources.Production > 0)
        {
            cost += resources.Production.ToString() + " <sprite=0>";
        }
        if (resources.People > 0)
        {
            if (cost.Length > 0) cost += " + ";
            cost += resources.People.ToString() + " <sprite=1>";
        }
        if (resources.Science > 0)
        {
            if (cost.Length > 0) cost += " + ";
            cost += resources.Science.ToString() + " <sprite=2>";
        }
        return cost;
    }

    /// <summary>
    /// Turns the key into a LocalizedString and back into a string, which yields the translated
    /// text. EncDetailGeneral uses it too.
    /// </summary>
    public static string Translate(string key)
    {
        LocalizedString loc = key;
        return loc;
    }

    // Update is called once per frame
    void Update()
    {
        // is hovering atop child element?
        if (Input.GetMouseButtonUp(0))
        {

            // -1 means no link is under the pointer. Returning then also skips the resolution
            // check for that frame.
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(EffectsText, Input.mousePosition, Cam);
            if (linkIndex < 0)
                return;

            TMP_LinkInfo linkInfo = EffectsText.textInfo.linkInfo[linkIndex];
            var linkID = linkInfo.GetLinkID();

            // The link ID is the card id that ShowCard wrote with id.ToString().
            int id = int.Parse(linkID);

            // open child card
            Content.ShowDetail(id, false);
        }

        if (_lastResolution != new Vector2(Screen.width, Screen.height))
        {
            ChangeResolution();
        }
    }

    /// <summary>
    /// Narrower than 16:9, the scale follows the width: width/1920 * 1080/height * 0.77. At
    /// 1440x1080 that gives 0.75 * 1 * 0.77 = 0.5775. At 16:9 or wider it stays at 0.77.
    /// </summary>
    void ChangeResolution()
    {
        // landscape check
        float screenAspect = (float)Screen.width / Screen.height;
        float adj_factor = 0.77f;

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

        // Stored so that Update rescales again only after the next size change.
        _lastResolution = new Vector2(Screen.width, Screen.height);
    }
}
