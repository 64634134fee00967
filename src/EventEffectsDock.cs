/*
 * Shows a panel describing an event card as a vertical stack of effect rows, each a spawned
 * EventEffectUI placed 95 units below the previous. Open resets the stack position, adds rows for
 * the event's effects, then adds a flavour line explaining why the event appeared. Close destroys
 * every spawned row and hides the panel. Init must supply the GameManager before Open, since rows
 * and flavour text query it. Two helpers build colour-tagged rich-text summaries of effects for
 * TextMeshPro.
 */
using System;
using System.Collections.Generic;
using Shapes;
using TMPro;
using I2.Loc;
using UnityEngine;
using UnityEngine.Serialization;

public class EventEffectsDock : MonoBehaviour
{
    public Color PositiveColor = Color.green;
    public Color NegativeColor = Color.red;

    public TextMeshPro EffectText;

    [SerializeField]
    private TextMeshPro Duration = null;
    
    [Header("Effect Objects")]
    [SerializeField]
    private EventEffectUI EventEffectPrefab = null;
    
    /// <summary>
    /// Tracks spawned rows so Close can destroy them.
    /// </summary>
    private List<EventEffectUI> _currentEffects = new();
    private readonly Vector3 _effectObjectOffset = new(0, -95, 0);
    /// <summary>
    /// Where the next row goes; rows stack downward from the panel origin.
    /// </summary>
    private Vector3 _lastEffectPosition;
    private GameManager _gameManager;
    
    public void Init(GameManager gameManager)
    {
        _gameManager = gameManager;
    }
    
    public void Open(EventCardSO data, EventSpawnInfo spawnInfo)
    {
        gameObject.SetActive(true);

        _lastEffectPosition = Vector3.zero;
        EffectText.text = "";
        
        I2.Loc.LocalizedString effectHeader;
        // Repeating events show what happens when the duration expires. Others show their
        // per-round effect. Both show the insolvency effect, marked negative.
        if (data.Repetition > 0)
        {
            effectHeader = "event_expired";
            ShowEffect(data.EffectAfterDuration, effectHeader, true);
            
            effectHeader = "event_insolvency";
            ShowEffect(data.EffectInsolvency, effectHeader, true);
        }
        else
        {
            effectHeader = "event_every_round";
            ShowEffect(data.EffectsEveryRound, effectHeader, true);
            
            effectHeader = "event_insolvency";
            ShowEffect(data.EffectInsolvency, effectHeader, true);
        }

        effectHeader = "event_solved";
        // The solved effect is passed without the negative flag, which defaults to false.
        ShowEffect(data.EffectAfterSolved, effectHeader);
        
        
        // Spawn types that get a line append a key to this prefix.
        LocalizedString topText = "flavour_texts/";

        switch (spawnInfo.SpawnType)
        {
            case EEventSpawnType.Random:
                // Random spawns return here, with no flavour line.
                return;
            case EEventSpawnType.FromTippingPoint:
                topText += "event_tipping_point";
                break;
            case EEventSpawnType.FromEvent:
                topText += "event_event";

                LocalizedString eventname = _gameManager.GetEventDataByID(spawnInfo.FromID).NameLocKey;
                // The '#' in the text is replaced by the originating event's name; the card case
                // does the same with the card's name.
                topText = topText.ToString().Replace("#", eventname);
                break;
            case EEventSpawnType.Hunger:
                topText += "event_starving";            
                break;
            case EEventSpawnType.FromCard:
                topText += "event_destroy";
                var card = _gameManager.GetCardDataByID(spawnInfo.FromID);
                LocalizedString cardname = card.NameLocKey;
                topText = topText.ToString().Replace("#", cardname);
                break;
        }
        
        ShowText(topText);
        
        EffectText.text = "";

    }

    /// <summary>
    /// Returns one rich-text line: the description, a space, a colour-tagged summary of the effect,
    /// and a newline. Unhandled types, including None, return an empty string.
    /// </summary>
    private string GetEffectLine(CardSpecialEffect effect, string description)
    {
        string line = description + " ";
        
        switch (effect.Type)
        {
            case EEffectType.AddResource:
                line += GetResourceString(effect.TargetResource, true);
                break;
            case EEffectType.RemoveResource:
                line += GetResourceString(effect.TargetResource, false);
                break;
            case EEffectType.RemoveCard:
                line += "<color=#" + ColorUtility.ToHtmlStringRGB(NegativeColor) + ">";
                line += "-card</color>";
                break;
            case EEffectType.AddCard:
                line += "<color=#" + ColorUtility.ToHtmlStringRGB(PositiveColor)  + ">";
                line += "+card</color>";
                break;
            case EEffectType.AddEmissions:

                // As in EventEffectUI, more emissions counts as bad: +3 gives NegativeColor, "+3"
                // and sprite 3, while -3 gives PositiveColor and "-3".
                Color emissionsColor = effect.Amount > 0 ? NegativeColor : PositiveColor;
                line += "<color=#" + ColorUtility.ToHtmlStringRGB(emissionsColor) +">";
                line += effect.Amount > 0 ? "+" : "-";
                line += (Mathf.Abs(effect.Amount)) + "<sprite=3></color>";

                break;
            case EEffectType.GameOver:

                line += "game over";
                
                break;
            default:
                return "";
        }
        
        return line + "\n";
    }

    /// <summary>
    /// Wraps all positive amounts in one colour tag with a single sign at the front. Production 2
    /// and Science 1 added become "+2 &lt;sprite=0&gt; 1 &lt;sprite=2&gt; " inside the tag; zero or
    /// negative amounts are skipped.
    /// </summary>
    private string GetResourceString(Resources resources, bool add)
    {
        Color color = add ? PositiveColor : NegativeColor;

        string resourcesString = "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">";

        resourcesString += add ? "+" : "-";

        if (resources.Production > 0)
        {
            resourcesString += resources.Production + " <sprite=0> ";
        }
        
        if (resources.People > 0)
        {
            resourcesString += resources.People + " <sprite=1> ";
        }
        
        if (resources.Science > 0)
        {
            resourcesString += resources.Science + " <sprite=2> ";
        }

        resourcesString += "</color>";

        return resourcesString;
    }

    private void ShowText(string text)
    {
        var effectObject = Instantiate(EventEffectPrefab, transform);
        effectObject.transform.localPosition = _lastEffectPosition;
        effectObject.OpenText(text);
        _currentEffects.Add(effectObject);
        _lastEffectPosition += _effectObjectOffset;
    }
    
    private void ShowEffect(CardSpecialEffect effect,string description,bool isNegativeEffect = false)
    {
        if (effect == null || effect.Type == EEffectType.None)
        {
            return;
        }
        
        var effectObject = Instantiate(EventEffectPrefab, transform);
        effectObject.transform.localPosition = _lastEffectPosition;
        effectObject.OpenEffect(_gameManager, effect, description, isNegativeEffect);
        _currentEffects.Add(effectObject);
        _lastEffectPosition += _effectObjectOffset;
    }

    public void Close()
    {
        // Destroys rows back to front, then clears the list so the next Open starts empty.
        for (int i = _currentEffects.Count - 1; i >= 0; i--)
        {
            Destroy(_currentEffects[i].gameObject);
        }

        _currentEffects.Clear();
        gameObject.SetActive(false);
    }
}
