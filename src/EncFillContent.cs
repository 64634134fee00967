/*
 * Builds the encyclopedia's scrollable list from the saved profile. On Start, discovered cards are
 * grouped into four sectors and sorted by translated name. Each card is cloned from ItemPrefab
 * under a coloured title, and each sector ends with a summary row that can't be clicked. A general
 * section follows with climate change and every reached tipping point. The local functions share
 * heightSoFar: each places its clone at -heightSoFar and then advances it, and the final total
 * sizes the content rect. Buttons are stored by id so ShowDetail can scroll to one and click it.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class EncFillContent : MonoBehaviour
{
    public CardDataManagerSO Data;
    public SectorCardSO[] SectorData;
    public EncDetail Detail;
    public EncDetailGeneral DetailGeneral;
    public GameObject TitlePrefab, ItemPrefab;

    /// <summary>
    /// Card list buttons keyed by card Id; null until Start runs.
    /// </summary>
    private Dictionary<int, Button> _buttons;
    /// <summary>
    /// General buttons keyed by the id passed to AddGeneralButton: 99 for climate change and the
    /// tipping point index for the rest.
    /// </summary>
    private Dictionary<int, Button> _tippointsButtons;

    /// <summary>
    /// Counts consecutive clicks on the card with Id 100; a click on any other card resets it to
    /// zero.
    /// </summary>
    private int _indPressedCount;


    private void Start()
    {
        _buttons = new Dictionary<int, Button>();
        _tippointsButtons = new Dictionary<int, Button>();

        SaveManager.LoadProfileIfNeeded();
        ShowDiscovered(SaveManager.DiscoveredCards);

        // Moves the list's left edge in by the safe area's left inset.
        SetLeft(GetComponent<RectTransform>(), Screen.safeArea.x);
    }

    /// <summary>
    /// offsetMin.x is the left edge offset; the bottom offset is kept as it is.
    /// </summary>
    public static void SetLeft(RectTransform rt, float left)
    {
        rt.offsetMin = new Vector2(left, rt.offsetMin.y);
    }

    private void ShowDiscovered(List<int> discovered)
    {
        // The templates are switched on so their clones start active, and are hidden again at the
        // end.
        TitlePrefab.gameObject.SetActive(true);
        ItemPrefab.gameObject.SetActive(true);

        // order discovered list
        Dictionary<ESectorType, List<UpgradeCardSO>> disc_categorized = new Dictionary<ESectorType, List<UpgradeCardSO>>();
        disc_categorized.Add(ESectorType.Industry, new List<UpgradeCardSO>());
        disc_categorized.Add(ESectorType.Ecosystems, new List<UpgradeCardSO>());
        disc_categorized.Add(ESectorType.People, new List<UpgradeCardSO>());
        disc_categorized.Add(ESectorType.Science, new List<UpgradeCardSO>());

        // Only the shown list leaves card 121 out; the list passed in, which is the save manager's
        // discovered list when called from Start, keeps it and counts it as found.
        List<int> shown = new List<int>(discovered);
        if (shown.Contains(121) && shown.Contains(122))
        {
            shown.Remove(121); // don't need to show up science solar panels if you have space solar panels!
        }

        // Ids with no card in Data.Cards are skipped. A card whose SectorType is not one of the
        // four keys would throw.
        foreach (int d in shown)
        {
            UpgradeCardSO card = Data.Cards.FirstOrDefault(c => c.Id == d);
            if (card == null)
                continue;
            disc_categorized[card.SectorType].Add(card);
        }

        // Layout cursor: a title adds 75, a row adds 67, and each sector adds 30 more. A sector
        // with two cards uses 75 + 2*67 + 67 + 30 = 306.
        float heightSoFar = 18f;

        foreach (KeyValuePair<ESectorType, List<UpgradeCardSO>> cards in disc_categorized)
        {
            ESectorType sector = cards.Key;

            // TITLE
            string colourString = GetSectorColourString(sector);
            LocalizedString t_name = sector.ToString();
            ColorUtility.TryParseHtmlString(colourString, out Color titleColour);

            AddSectionTitle(t_name, titleColour);

            // An entry must exist for every sector, since its Cards are read below.
            SectorCardSO sectorData = SectorData.FirstOrDefault(d => d.Type == sector);

            int missingCardsNum = 0;

            // Keyed by translated name, so two cards with the same translation would throw in Add.
            Dictionary<string, UpgradeCardSO> sorted = new Dictionary<string, UpgradeCardSO>();
            foreach (UpgradeCardSO card in cards.Value)
            {
                LocalizedString r_name = card.NameLocKey;
                sorted.Add(r_name, card);
            }

            // alphabetical
            sorted = sorted.OrderBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Value);

            // add buttons
            foreach (var kp in sorted)
            {
                AddCardButton(kp.Value, sectorData, kp.Key);
            }

            // The number of this sector's cards that are not in the discovered list becomes the
            // count on the summary row.
            foreach (UpgradeCardSO card in sectorData.Cards)
            {
                if (!discovered.Contains(card.Id))
                    missingCardsNum++;
            }

            AddRowDiscoverMore(missingCardsNum, sector, cards.Value.Count == 0);

            heightSoFar += 30f; // a bit more space after sector row
        }

        // GENERAL SECTION
        AddSectionTitle(Translate("enc/General"), Color.gray);

        AddGeneralButton(Translate("enc/climate_change_title"), Translate("enc/climate_change_text"), 99, null);

        // The range is inclusive, so every index from 0 to MaxTippingPointReached gets a row; a
        // negative maximum adds none.
        for (int id = 0; id <= SaveManager.MaxTippingPointReached; id++)
        {
            AddGeneralButton(Translate("tipping_points_enc/tipping_point_" + id.ToString() + "_name"),
                Translate("tipping_points_enc/tipping_point_" + id.ToString()), id, Data.GetTippingPointEvents(id));
        }

        TitlePrefab.gameObject.SetActive(false);
        ItemPrefab.gameObject.SetActive(false);

        // Leaves 140 units of space below the last row.
        GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x,
            heightSoFar + 140); // resize the content holder

        void AddCardButton(UpgradeCardSO card, SectorCardSO sector, LocalizedString cardName)
        {
            GameObject item = Instantiate(ItemPrefab, transform);

            RectTransform itemRT = item.GetComponent<RectTransform>();
            itemRT.anchoredPosition = new Vector2(itemRT.anchoredPosition.x, -heightSoFar);

            // set text
            TextMeshProUGUI itemText = item.GetComponent<TextMeshProUGUI>();
            itemText.text = cardName;

            Button itemButton = item.GetComponent<Button>();
            // The lambda captures this card, its sector data and the discovered list, so the
            // detail panel marks links against that same list.
            itemButton.onClick.AddListener(() => Detail.ShowCard(card, sector, discovered));
            itemButton.onClick.AddListener(() =>
            {
                if (card.Id == 100)
                {
                    _indPressedCount++;
                    // The 13th consecutive click rebuilds the list with every card through
                    // ShowAll.
                    if (_indPressedCount > 12)
                        ShowAll();
                }
                else
                    _indPressedCount = 0;
            });

            // A later button with the same Id replaces the one already stored.
            _buttons[card.Id] = itemButton;

            heightSoFar += 67f;
        }

        void AddGeneralButton(string nametext, string content, int id, List<EventCardSO> tippingPointEvents)
        {
            GameObject item = Instantiate(ItemPrefab, transform);

            RectTransform itemRT = item.GetComponent<RectTransform>();
            itemRT.anchoredPosition = new Vector2(itemRT.anchoredPosition.x, -heightSoFar);

            // set text
            TextMeshProUGUI itemText = item.GetComponent<TextMeshProUGUI>();
            itemText.text = nametext;

            Button itemButton = item.GetComponent<Button>();
            itemButton.onClick.AddListener(() => DetailGeneral.ShowGeneral(nametext, content, tippingPointEvents));

            heightSoFar += 67;

            _tippointsButtons[id] = itemButton;
        }

        void AddRowDiscoverMore(int missingCardsNum, ESectorType sector, bool noCards)
        {
            GameObject item = Instantiate(ItemPrefab, transform);

            RectTransform itemRT = item.GetComponent<RectTransform>();
            itemRT.anchoredPosition = new Vector2(itemRT.anchoredPosition.x, -heightSoFar);

            // There are three cases. With no discovered cards, the row shows "-" and the no-cards
            // text. With none missing, it shows "+" and the all-cards text. Otherwise the # in the
            // translated text becomes the missing count. The colour tag is upper-cased, e.g.
            // "<#EB44A0>".
            if (noCards)
            {
                LocalizedString nocards = "enc/no_cards";
                item.GetComponent<TextMeshProUGUI>().text = "<" + GetSectorColourString(sector).ToUpperInvariant() + ">-</color> <#FFFFFF77>" + nocards + "</color>";
            }
            else if (missingCardsNum == 0)
            {
                LocalizedString allcards = "enc/all_cards";
                item.GetComponent<TextMeshProUGUI>().text = "<" + GetSectorColourString(sector).ToUpperInvariant() + ">+</color> <#FFFFFF77>" + allcards + "</color>";
            }
            else
            {

                LocalizedString t = "discovermore";
                item.GetComponent<TextMeshProUGUI>().text = "<" + GetSectorColourString(sector).ToUpperInvariant() + ">+</color> <#FFFFFF77>" + t.ToString().Replace("#", missingCardsNum.ToString()) + "</color>";
            }

            // Removing the Button leaves a plain text row that can't be clicked.
            Destroy(item.GetComponent<Button>());

            heightSoFar += 67;
        }

        void AddSectionTitle(string title, Color color)
        {
            // Add the initial section title
            GameObject itemTitle = Instantiate(TitlePrefab, transform);
            RectTransform titleRT = itemTitle.GetComponent<RectTransform>();
            titleRT.anchoredPosition = new Vector2(titleRT.anchoredPosition.x, -heightSoFar);

            TextMeshProUGUI titleText = itemTitle.GetComponent<TextMeshProUGUI>();
            titleText.text = title;
            titleText.color = color;

            heightSoFar += 75;
        }
    }


    /// <summary>
    /// Clears the stored buttons and the cloned rows, then rebuilds as if ids 0 to 999 were all
    /// discovered. Ids without card data are dropped by the null check in ShowDiscovered.
    /// </summary>
    void ShowAll()
    {
        _buttons = new Dictionary<int, Button>();
        _tippointsButtons = new Dictionary<int, Button>();

        List<GameObject> toDestroy = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject go = transform.GetChild(i).gameObject;
            // The two templates are kept because the rebuild clones them again.
            if (go != ItemPrefab && go != TitlePrefab)
            {
                toDestroy.Add(go);
            }
        }

        foreach (GameObject go in toDestroy)
        {
            Destroy(go);
        }

        List<int> allCards = new List<int>();
        for (int i = 0; i < 1000; i++)
        {
            allCards.Add(i);
        }
        ShowDiscovered(allCards);
    }

    /// <summary>
    /// Lowers the anchored y by 90 over 0.1 s; ScrollDown raises it by the same amount.
    /// </summary>
    public void ScrollUp()
    {
        RectTransform rt = transform.GetComponent<RectTransform>();
        rt.DOAnchorPosY(rt.anchoredPosition.y - 90f, 0.1f);
    }

    public void ScrollDown()
    {
        RectTransform rt = transform.GetComponent<RectTransform>();
        rt.DOAnchorPosY(rt.anchoredPosition.y + 90f, 0.1f);
    }

    private string Translate(string key)
    {
        LocalizedString loc = key;
        return loc;
    }

    /// <summary>
    /// Returns null for any other sector value, and AddRowDiscoverMore calls ToUpperInvariant on
    /// the result.
    /// </summary>
    static string GetSectorColourString(ESectorType sector)
    {
        switch (sector)
        {
            case ESectorType.Industry:
                return "#eb44a0";
            case ESectorType.Ecosystems:
                return "#41a40b";
            case ESectorType.People:
                return "#C8B445";
            case ESectorType.Science:
                return "#6282E6";
        }

        return null;
    }

    public void ShowDetail(int id, bool tp)
    {
        Dictionary<int, Button> buttons = tp ? _tippointsButtons : _buttons;
        Button b;
        // Returns early before Start has built the lists, for ids with no stored button, and for
        // buttons Unity has destroyed.
        if (buttons == null || !buttons.TryGetValue(id, out b) || b == null)
        {
            Debug.Log("missing but " + id);
            return;
        }

        RectTransform rt = transform.GetComponent<RectTransform>();
        // Rows sit at -heightSoFar, so negating a row's y gives the content offset that brings
        // that row to the top.
        rt.DOAnchorPosY(-b.GetComponent<RectTransform>().anchoredPosition.y, 0.1f);
        // Runs the same listeners as a real click, so the detail panel opens and the Id 100
        // counter is updated.
        b.onClick.Invoke();
    }


    /// <summary>
    /// Opens the climate change entry directly, with no tipping-point list and no scrolling.
    /// </summary>
    public void ShowGeneral()
    {
        DetailGeneral.ShowGeneral(Translate("enc/climate_change_title"), Translate("enc/climate_change_text"), null);
    }
}
