/*
 * Event card asset holding timing, four effect slots, the resources that solve it, an emission
 * threshold and span, and chance settings. LoadFromResponseData fills the fields from one sheet
 * row, reusing UpgradeCardSO's effect and resource parsers. The other members query the loaded
 * data or format it for display.
 */
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "EventData", menuName = "Scriptable Objects/Event")]
public class EventCardSO : ScriptableObject
{
    public int Id;
    public string NameLocKey;
    public EEventSubSector EventSubsector;
    public ERarity Rarity;
    
    public int Duration;
    public int Repetition;
    
    public CardSpecialEffect EffectsEveryRound;
    public CardSpecialEffect EffectAfterDuration;
    public CardSpecialEffect EffectAfterSolved;
    public CardSpecialEffect EffectInsolvency;

    public Resources EventSolutions;
    public int EmissionThreshold;

    public int EmissionsMin;
    public int EmissionsMax;
    public float InitialChance;
    public int ChanceStartSeason;
    public bool Repeatable;
    
    public string FlavourText;
    public Sprite Sprite;
    
    public bool IsConnectedToThreshold
    {
        // Any nonzero value counts, including negatives, while CardDataManagerSO's filters take
        // only positive thresholds.
        get { return EmissionThreshold != 0; }
    }

    public bool IsEventInEmissionSpan(int emissions)
    {
        // Both bounds are inclusive: with 100 and 9999, emissions of 100 and 9999 are in the span
        // and 99 is not.
        return emissions >= EmissionsMin && emissions <= EmissionsMax;
    }

    public bool IsGameOver()
    {
        // Reads Type with no null check, so both effects must be assigned; LoadFromResponseData
        // always assigns them.
        return EffectInsolvency.Type == EEffectType.GameOver || EffectAfterDuration.Type == EEffectType.GameOver;
    }

    public override string ToString()
    {
        // Repetition 3 gives "Lasts for 3 rounds"; 0 or below gives "Lasts forever". Each effect
        // section follows only when that effect exists and is not None.
        var extra = "Lasts " + (Repetition > 0 ? "for " + Repetition + " rounds \n" : "forever\n"); 
        if (EffectsEveryRound != null && EffectsEveryRound.Type != EEffectType.None)
        {
            extra += "Effects Every Round: \n";
            extra += "- " + EffectsEveryRound + "\n";
        }
        
        if (EffectAfterDuration != null && EffectAfterDuration.Type != EEffectType.None)
        {
            extra += "Effect After Duration: \n";
            extra += "- " + EffectAfterDuration + "\n";
        }
        
        if (EffectAfterSolved != null && EffectAfterSolved.Type != EEffectType.None)
        {
            extra += "Effect After Solved: \n";
            extra += "- " + EffectAfterSolved + "\n";
        }
        
        if (EffectInsolvency != null && EffectInsolvency.Type != EEffectType.None)
        {
            extra += "Effect After Insolvency: \n";
            extra += "- " + EffectInsolvency + "\n";
        }

        return extra;
    }

    public string GetName()
    {
        // Converting the key to an I2 LocalizedString and back to string yields the text for the
        // current language.
        LocalizedString localizedName = NameLocKey;
        return localizedName;
    }
    
    public void LoadFromResponseData(EventResponseData data)
    {
        // An empty cell gives an effect of type None with no target cards, as the asset would hold.
        CardSpecialEffect ParseEffect(string cell)
        {
            var effects = new System.Collections.Generic.List<CardSpecialEffect>();
            UpgradeCardSO.ParseEffect(cell, effects, data.ID);
            // Only the first effect in the list is kept.
            CardSpecialEffect effect = effects.Count > 0 ? effects[0] : new CardSpecialEffect();
            effect.TargetCardID ??= new int[0];
            return effect;
        }

        Id = data.ID;
        NameLocKey = "card_name/" + data.Key;
        // A failed parse logs an error and leaves the field at the enum's default value, and
        // loading goes on.
        if (!System.Enum.TryParse(data.Category, out EventSubsector))
        {
            Debug.LogError("Unknown event category:" + data.Category + ". ID:" + Id);
        }
        if (!System.Enum.TryParse(data.Rarity, out Rarity))
        {
            Debug.LogError("Unknown rarity name:" + data.Rarity + ". ID:" + Id);
        }
        Duration = data.EffectTime;
        Repetition = data.Repetitions;
        EffectsEveryRound = ParseEffect(data.Effect_every_round);
        EffectAfterDuration = ParseEffect(data.Effect_after_expired);
        EffectAfterSolved = ParseEffect(data.Effect_after_solved);
        EffectInsolvency = ParseEffect(data.Effect_insolvency);
        EventSolutions = UpgradeCardSO.ParseResource(data.Solution);
        EmissionThreshold = data.EmissionThreshold;
        // The span is written "min-max", for example "100-9999".
        string[] span = data.EmissionsSpan.Split('-');
        // int.Parse throws on a span with no dash or with non-numbers, ending the load with the
        // earlier fields already set.
        EmissionsMin = int.Parse(span[0]);
        EmissionsMax = int.Parse(span[1]);
        InitialChance = data.InitialChance;
        ChanceStartSeason = data.ChanceStarts;
        Repeatable = data.Repeatable;
    }
}
