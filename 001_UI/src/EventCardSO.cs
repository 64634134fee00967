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
        get { return EmissionThreshold != 0; }
    }

    public bool IsEventInEmissionSpan(int emissions)
    {
        return emissions >= EmissionsMin && emissions <= EmissionsMax;
    }

    public bool IsGameOver()
    {
        return EffectInsolvency.Type == EEffectType.GameOver || EffectAfterDuration.Type == EEffectType.GameOver;
    }

    public override string ToString()
    {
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
        LocalizedString localizedName = NameLocKey;
        return localizedName;
    }
    
    public void LoadFromResponseData(EventResponseData data)
    {
    }
}
