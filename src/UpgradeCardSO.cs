/*
 * Holds one upgrade card's data as a ScriptableObject. LoadFromResponseData fills it from a
 * CardResponseData row, turning text fields into ids, enums, resource costs and event chances.
 * Lists in that text are joined by '+', and event chances also by ','. Init resets the runtime
 * cost to the base before IncreaseUpgradeCost scales it. The static ParseResource and ParseEffect
 * read the resource and effect notations, and most bad input is logged with the card id instead of
 * thrown.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradeCardData", menuName = "Scriptable Objects/UpgradeCard")]
public class UpgradeCardSO : ScriptableObject
{
    public int Id;
    public string NameLocKey;
    /// <summary>
    /// Not serialized, so nothing for it is saved in the asset. Init sets it from the base cost,
    /// and IncreaseUpgradeCost builds on it.
    /// </summary>
    [NonSerialized]
    public Resources UpgradeCostCurrent;
    public Resources UpgradeCostBase;
    /// <summary>
    /// Counts IncreaseUpgradeCost calls since Init.
    /// </summary>
    public int UpgradeCostMultiples;
    public Resources UpgradeBonus;
    public int UpgradeBonusEmissions;
    public int[] UpgradesTo;
    public int UpgradeTime;
    public float Speed;
    public int Emissions;
    public ESectorType SectorType;
    public ECategory[] Categories;
    public bool ReplacedByUpgrade;
    public bool UpgradeRandom;
    public ERarity Rarity;
    public EventChance[] EventChancesOnCreated;
    public int[] OnDestroyedEvents;
    public Sprite Sprite;
    public int ColorSchemeIndex;
    public string IllustrationKey;
    /// <summary>
    /// Must run before IncreaseUpgradeCost so scaling starts from UpgradeCostBase with the counter
    /// at zero.
    /// </summary>
    public void Init() {
        this.UpgradeCostCurrent = UpgradeCostBase;
        UpgradeCostMultiples = 0;
    }

    public override string ToString() {
        return "Speed: " + Speed + "\nEmissions: " + Emissions;
    }

    public string GetName() {
        // The key converts to I2's LocalizedString and back to string, which yields the
        // translation for the current language.
        return (LocalizedString)NameLocKey;
    }

    /// <summary>
    /// Each resource is scaled and rounded up: People 3 with multiply 1.5 gives 4.5, stored as 5. A
    /// 0 stays 0, so scaling never adds a resource the cost lacked.
    /// </summary>
    public void IncreaseUpgradeCost(float multiply) {
        var newCost = UpgradeCostCurrent;
        newCost.People = Mathf.CeilToInt(newCost.People * multiply);
        newCost.Production = Mathf.CeilToInt(newCost.Production * multiply);
        newCost.Science = Mathf.CeilToInt(newCost.Science * multiply);
        UpgradeCostCurrent = newCost;
        UpgradeCostMultiples++;
    }

    public void LoadFromResponseData(CardResponseData data) {
        this.Id = data.ID;
        // Keys are prefixed, so Key X becomes card_name/X.
        this.NameLocKey = "card_name/" + data.Key;
        Speed = data.Speed;
        this.ReplacedByUpgrade = data.ReplacedByUpgrade;
        this.UpgradeRandom = data.UpgradeRandom;
        this.UpgradeCostBase = ParseResource(data.UpgradeCost);
        this.UpgradeBonus = ParseResource(data.UpgradeBonus);
        this.Emissions = data.Emissions;
        // Chosen at random on each load, in 0..3 because the int upper bound is excluded.
        this.ColorSchemeIndex = UnityEngine.Random.Range(0, 4);
        this.IllustrationKey = data.IllustrationKey;
        // Blank text means 0. Non-numeric text makes int.Parse throw out of this method.
        if (!string.IsNullOrWhiteSpace(data.UpgradeTime)) {
            this.UpgradeTime = int.Parse(data.UpgradeTime);
        }
        else {
            UpgradeTime = 0;
        }
        if (!string.IsNullOrWhiteSpace(data.UpgradeBonusEmissions)) {
            this.UpgradeBonusEmissions = int.Parse(data.UpgradeBonusEmissions);
        } else {
            UpgradeBonusEmissions = 0;
        }
        // "12+15" becomes [12, 15], and blank text sets null. Blank rarity, sector, category,
        // event and destroy fields instead keep their earlier values.
        if (!string.IsNullOrWhiteSpace(data.UpgradesTo)) {
            this.UpgradesTo = data.UpgradesTo.Split("+").Select(int.Parse).ToArray();
        }
        else {
            UpgradesTo = null;
        }
        if (!string.IsNullOrWhiteSpace(data.Rarity)) {
            ERarity r;
            // An unknown name is logged and the previous value stays.
            if (Enum.TryParse(data.Rarity, out r)) {
                this.Rarity = r;
            } else {
                Debug.LogError("Unknown rarity name:" + data.Rarity + ". ID:" + this.Id);
            }
        }
        if (!string.IsNullOrWhiteSpace(data.Sector)) {
            ESectorType st;
            if (Enum.TryParse(data.Sector, out st)) {
                this.SectorType = st;
            } else {
                Debug.LogError("Unknown sector name:" + data.Sector + ". ID:" + this.Id);
            }
        }
        if (!string.IsNullOrWhiteSpace(data.Category)) {
            string[] cats = data.Category.Split("+");
            List<ECategory> categories = new List<ECategory>();
            // Unknown names are logged and dropped and the rest keep their order, so "A+Bad"
            // yields just [A] when A is an ECategory name.
            for (int i = 0; i < cats.Length; i++) {
                var cat = cats[i];
                ECategory c;
                if (Enum.TryParse(cat, out c)) {
                    categories.Add(c);
                } else {
                    Debug.LogError("Unknown subsector name:" + data.Category + ". ID:" + this.Id);
                }
            }
            this.Categories = categories.ToArray();
        }
        if (!string.IsNullOrWhiteSpace(data.EventChances)) {
            EventChancesOnCreated = GetEvents(data.EventChances);
        }
        if (!string.IsNullOrWhiteSpace(data.OnDestroyEvents)) {
            OnDestroyedEvents = data.OnDestroyEvents.Split("+").Select(int.Parse).ToArray();
        }
    }

    /// <summary>
    /// Entries are comma-separated id-sign-percent pairs: "3+25%,7-10%" gives event 3 with chance
    /// 0.25 and event 7 with chance -0.1. An entry with neither sign is logged but still added with
    /// default values. The first entry that throws ends the loop and is dropped, and the earlier
    /// entries are returned.
    /// </summary>
    EventChance[] GetEvents(string data) {
        string[] events = data.Split(",");
        List<EventChance> eventList = new List<EventChance>();

        try {
            for (int i = 0; i < events.Length; i++) {
                var e = events[i];
                EventChance ec;
                ec = new EventChance()
                {
                };
                if (e.Contains("+")) {
                    string[] parts = e.Split("+");
                    ec.EventId = int.Parse(parts[0]);
                    ec.Chance = float.Parse(parts[1].Replace("%", "")) / 100;
                } else if (e.Contains("-")) {
                    string[] parts = e.Split("-");
                    ec.EventId = int.Parse(parts[0]);
                    ec.Chance = (-float.Parse(parts[1].Replace("%", "")) / 100);
                } else {
                    Debug.LogError("Bad events format:" + data + ". ID:" + this.Id);
                }
                eventList.Add(ec);
            }
        }
        catch (Exception) {
            Debug.LogError("Bad events format:" + data + ". ID:" + this.Id);
        }
        return eventList.ToArray();
    }

    public static Resources ParseResource(string resourceText) {

        Resources resources = new Resources();
        if (string.IsNullOrEmpty(resourceText)) {
            return resources;
        }
        string[] split = resourceText.Split('+');

        for (int i = 0; i < split.Length; i++) {

            var element = split[i];

            // These are the defaults for an empty element. '-' matches no case, so "3P++2S" logs
            // both the format error and an unknown letter for the middle part.
            char resourceChar = '-';
            int value = 1;
            if (element.Length == 1) {
                resourceChar = element[0];
            }
            else if (element.Length >= 2) {
                // The last char is the letter and the rest is the number. A bad number, as in
                // "xP", is logged and sets People to 0.
                resourceChar = element[^1];
                value = 0;
                if (int.TryParse(element[..^1], out int amount)) {
                    value = amount;
                }
                else {
                    Debug.LogError("Unrecognized number in cost:" + element);
                }
            }
            else {
                Debug.LogError("Bad format cost:" + element);
            }


            // A repeated letter overwrites the earlier one, so "2P+3P" leaves People at 3.
            switch (resourceChar) {
                case 'I':
                    resources.Production = value;
                    break;
                case 'P':
                    resources.People = value;
                    break;
                case 'S':
                    resources.Science = value;
                    break;
                default:
                    Debug.LogError("Unrecognized letter in cost:" + element);
                    break;
            }
        }
        return resources;
    }
    /// <summary>
    /// "5" gives [5] and "5+9" gives [5, 9]. A non-number throws, and ParseEffect catches it.
    /// </summary>
    static int[] ParseCardIds(string val) {
        if (!val.Contains("+")) {
            return new int[] { int.Parse(val) };
        }
        else {
            string[] parts = val.Split('+');
            List<int> ids = new List<int>();
            for (int i = 0; i < parts.Length; i++) {
                string item = parts[i];
                ids.Add(int.Parse(item));
            }
            return ids.ToArray();
        }
    }
    /// <summary>
    /// Reads one effect written as Name(args) and appends it to list; Id only labels log messages.
    /// For example, "AddResource(2S)" yields Science 2 and "AddCard(4+8)" yields target ids [4, 8].
    /// Failures are logged and add nothing.
    /// </summary>
    public static void ParseEffect(string data, List<CardSpecialEffect> list, int Id) {
        if (string.IsNullOrWhiteSpace(data)) {
            return;
        }
        // Captures a word, then up to three comma-separated arguments in parentheses, of which
        // only the first is used. Match takes the first such call anywhere in data.
        Regex r = new Regex(@"(\w+)\(([^\),]*),*\s*([^\),]*),*\s*([^\),]*)\)");
        var match = r.Match(data);

        // A bare GameOver is the only text accepted without parentheses.
        if (!match.Success) {
            //not a function
            if (data.Trim() == "GameOver") {
                CardSpecialEffect cd = new CardSpecialEffect();
                cd.Type = EEffectType.GameOver;
                list.Add(cd);
            }
            else {
                Debug.LogError("could not parse effect:" + data + ". ID:" + Id);
            }
            return;
        }

        CardSpecialEffect cse = new CardSpecialEffect();

        var function = match.Groups[1].Value.Trim();
        EEffectType eeffect;
        if (Enum.TryParse(function, out eeffect)) {
            cse.Type = eeffect;
        }
        else {
            Debug.LogError("Unknown eeffect name:" + function + ". ID:" + Id);
            return;
        }

        try {
            var val1 = match.Groups[2];

            switch (cse.Type) {
                case EEffectType.AddResource:
                    cse.TargetResource = ParseResource(val1.Value);
                    break;
                case EEffectType.RemoveResource:
                    cse.TargetResource = ParseResource(val1.Value);
                    break;
                case EEffectType.RemoveCard:
                    cse.TargetCardID = ParseCardIds(val1.Value);
                    break;
                case EEffectType.AddCard:
                    cse.TargetCardID = ParseCardIds(val1.Value);
                    break;
                case EEffectType.AddEmissions:
                    cse.Amount = int.Parse(val1.Value);
                    break;
                // Types without a case here keep only their Type.
                case EEffectType.GameOver:
                    break;
            }
        }
        catch (Exception exc) {
            Debug.LogError("Could not parse effect:" + data + ". ID:" + Id + "\n" + exc);
            return;
        }
        list.Add(cse);
    }
}
