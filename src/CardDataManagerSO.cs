/*
 * Holds every card asset and answers lookups over them by linear scans of the arrays, logging an
 * error and returning null when an id is missing. Events with an emission threshold are grouped
 * into tipping points: the distinct positive thresholds, sorted ascending, are cached in
 * EmissionThresholds on first use and indexed by tipping point. The response-data classes hold raw
 * sheet rows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "CardDataManager", menuName = "Scriptable Objects/Card Manager")]
public class CardDataManagerSO : ScriptableObject
{
    public string GDriveURL;
    public SectorCardSO[] Sectors;
    public ResourceCardSO[] Resources;
    public UpgradeCardSO[] Cards;
    public EventCardSO[] Events;
    public Sprite incubatorSprite;
    public Sprite zoneIncreaseSprite;

    public List<int> EmissionThresholds;

    /// <summary>
    /// Returns the ids of this sector's Win-rarity cards in Cards order, or an empty list when
    /// there are none.
    /// </summary>
    public IEnumerable<int> GetWinCardIdsForSector(ESectorType sector)
    {
        var ids = new List<int>();
        
        foreach (var card in Cards)
        {
            if (card.SectorType == sector && card.Rarity == ERarity.Win)
            {
                ids.Add(card.Id);
            }
        }

        return ids;
    }
    
    public UpgradeCardSO GetCardData(int id)
    {
        // The first card with the id wins, so a duplicate id hides any later card.
        foreach (var card in Cards)
        {
            if (card.Id == id)
            {
                return card;
            }
        }

        Debug.LogError("Upgrade card with id " + id + " not found!");
        return null;
    }

    public List<EventCardSO> GetEmissionEvents()
    {
        var eventList = new List<EventCardSO>();

        foreach (var card in Events)
        {
            // Only thresholds above zero count, so events with 0 or negative thresholds are left
            // out.
            if (card.EmissionThreshold > 0)
            {
                eventList.Add(card);
            }
        }

        return eventList;
    }

    public List<EventCardSO> GetTippingPointEvents(int tippingPoint)
    {
        // The cache is built only while it is null or empty and is then reused, so later changes
        // to Events are not picked up. Example: thresholds 500, 200, 500, 0, 1000 give [200, 500,
        // 1000].
        if (EmissionThresholds == null || EmissionThresholds.Count == 0)
        {
            EmissionThresholds = new List<int>();
            foreach (var card in Events)
            {
                if (card.EmissionThreshold > 0 && !EmissionThresholds.Contains(card.EmissionThreshold))
                {
                    EmissionThresholds.Add(card.EmissionThreshold);
                }

            }
            EmissionThresholds.Sort((int a, int b) => { return a - b; });
        }

        // tippingPoint is a zero-based index into the sorted thresholds. With the list above, 1
        // selects every event at 500, and 3 logs an error and yields an empty list.
        if (tippingPoint >= EmissionThresholds.Count)
        {
            Debug.LogError("Tipping point index not valid, index = " + tippingPoint);
            return new List<EventCardSO>();
        } 
       
        var eventList = new List<EventCardSO>();

        foreach (var card in Events)
        {
            if (card.EmissionThreshold == EmissionThresholds[tippingPoint])
            {
                eventList.Add(card);
            }
        }

        return eventList;
    }

    public EventCardSO GetEventData(int id)
    {
        foreach (var card in Events)
        {
            if (card.Id == id)
            {
                return card;
            }
        }

        Debug.LogError("Event card with id " + id + " not found!");
        return null;
    }
}

[System.Serializable]
public class CardResponseData
{
    public int ID;
    public string Key;
    public float Speed;
    public string Sector;
    public string Category;
    public string UpgradeCost;
    public string UpgradeBonus;
    public string UpgradeBonusEmissions;
    public string UpgradeTime;
    public int Emissions;
    public string UpgradesTo;
    public bool UpgradeRandom;
    public bool ReplacedByUpgrade;
    public string EventChances;
    public string OnDestroyEvents;
    public string Rarity;
    public string IllustrationKey;
}

/// <summary>
/// One raw event sheet row; EventCardSO.LoadFromResponseData parses its string cells.
/// </summary>
[System.Serializable]
public class EventResponseData
{
    public int ID;
    public string Key;
    public string Category;
    public string Rarity;
    public int EffectTime;
    public int Repetitions;
    public string Effect_every_round;
    public string Effect_after_expired;
    public string Effect_after_solved;
    public string Effect_insolvency;
    public string Solution;
    public int EmissionThreshold;
    public string EmissionsSpan;
    public float InitialChance;
    public int ChanceStarts;
    public bool Repeatable;
}
