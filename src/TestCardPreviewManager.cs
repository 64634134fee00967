/*
 * Builds a preview sheet of cards. Start picks English or Czech when that language is available.
 * It then clones either EventCard for each event with an id from 900 to 1498, or DetailCard for
 * each upgrade card with an id from 0 to 898. The clones go into a grid numPerLine wide, and both
 * templates are hidden afterwards. Cards are found by linear scans of the data lists, and Update
 * lets a held left mouse button pan the main camera across the sheet.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class TestCardPreviewManager : MonoBehaviour
{
    public int numPerLine = 25;

    public CardDataManagerSO Data;
    public SectorCardSO[] SectorData;
    public UpgradeCardGFX DetailCard;
    public EventCard EventCard;
    public ColorSchemes Colors;
    public bool English;
    public bool ShowEvents;

    private Vector3 dragOrigin;

    void Start()
    {
        LocalizationManager.InitializeIfNeeded();
        var locStr = LocalizationManager.GetLanguageFromCode(English ? "en" : "cs", true);

        if (LocalizationManager.HasLanguage(locStr, true, true, true))
        {
            LocalizationManager.CurrentLanguage = locStr;
        }

        if(ShowEvents)
            InitEvents();
        else
            InitCards();
    }

    private void InitEvents()
    {
        // Events get extra spacing on top of the card size and grid padding that InitCards uses.
        var gapx = Utility.CardWidth + Utility.GridPadding + 18;
        var gapy = Utility.CardHeight + Utility.GridPadding + 15;

        var numF = (float) numPerLine;
        var i = 0;

        for (var id = 900; id < 1499; id++)
        {
            var card = GetEvent(id);
            if (card == null)
                continue;
            
            var go = Instantiate(EventCard.gameObject, transform);
            // Slot i sits in column i mod numPerLine and row floor(i / numPerLine), with rows
            // going downwards. With 25 per line, i = 27 lands in column 2 of row 1. Since i counts
            // only created cards, gaps in the id range leave no holes.
            go.transform.position = new Vector3(i % numF * gapx, -Mathf.Floor(i / numF) * gapy, 0);
            
            var eventCard = (go.GetComponent<EventCard>());
            eventCard.InitWithData(card);
            eventCard.ShowSaturated();
            
            i++;
        }
        
        EventCard.gameObject.SetActive(false);
        DetailCard.gameObject.SetActive(false);
    }
    
    public void InitCards()
    {
        var gapx = Utility.CardWidth + Utility.GridPadding;
        var gapy = Utility.CardHeight + Utility.GridPadding;

        var numF = (float) numPerLine;
        var i = 0;

        // Only these four sectors have lists, so a card of any other sector type makes
        // dict[card.SectorType] throw. Sorting into these lists first keeps cards of one sector
        // next to each other in the grid.
        var dict = new Dictionary<ESectorType, List<UpgradeCardSO>>();
        dict[ESectorType.Industry] = new List<UpgradeCardSO>();
        dict[ESectorType.Ecosystems] = new List<UpgradeCardSO>();
        dict[ESectorType.People] = new List<UpgradeCardSO>();
        dict[ESectorType.Science] = new List<UpgradeCardSO>();
        
        for (int id = 0; id < 899; id++)
        {
            var card = GetCard(id);
            if (card == null)
                continue;
            dict[card.SectorType].Add(card);
        }

        foreach (var (key, list) in dict)
        {
            foreach (var card in list)
            {
                var sector = GetSector(card.SectorType);
                
                var go = Instantiate(DetailCard.gameObject, transform);
                go.transform.position = new Vector3(i % numF * gapx, -Mathf.Floor(i / numF) * gapy, 0);
                go.GetComponent<UpgradeCardGFX>().InitWithData(card, sector, Colors);
                i++;
            }   
        }
        DetailCard.gameObject.SetActive(false);
        EventCard.gameObject.SetActive(false);
    }

    public void ShowCard(UpgradeCardSO data, SectorCardSO sector)
    {
        DetailCard.InitWithData(data, sector, Colors);
    }

    /// <summary>
    /// Returns the first card with a matching Id, or null. InitCards calls it once per id, and each
    /// call scans Data.Cards from the start.
    /// </summary>
    private UpgradeCardSO GetCard(int id)
    {
        foreach (var c in Data.Cards)
        {
            if (c.Id == id)
            {
                return c;
            }
        }

        return null;
    }
    
    private SectorCardSO GetSector(ESectorType type)
    {
        foreach (var c in SectorData)
        {
            if (c.Type == type)
            {
                return c;
            }
        }

        return null;
    }
    
    private EventCardSO GetEvent(int id)
    {
        foreach (var c in Data.Events)
        {
            if (c.Id == id)
            {
                return c;
            }
        }

        return null;
    }

    void Update ()
    {
        if (Input.GetMouseButtonDown(0))
        {
            dragOrigin = Input.mousePosition;          
        }
        else if(Input.GetMouseButton(0))
        {
            // dragOrigin stays fixed while the button is held. The camera therefore keeps sliding
            // every frame, at a speed proportional to how far the pointer is from where the press
            // began, measured as a fraction of the screen.
            var SlidingSpeed = 28;
            var pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - dragOrigin);
            var move = new Vector3(pos.x * SlidingSpeed, pos.y * SlidingSpeed, 0);        
            Camera.main.transform.Translate( -move);
        }

    }
}
