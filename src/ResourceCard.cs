/*
 * Tracks one resource's count on a card, shows it as text, and builds a tooltip from the game
 * manager's per-season rates and from event IDs registered as consumers. Init must run first,
 * because ToString reads the game manager it stores. After that the value changes through the
 * increase, decrease and set calls, and the decrease and set calls keep it at zero or above.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;

public class ResourceCard : CardBase
{
    [Header("Data")]
    public ResourceCardSO Data;

    [Header("Resource Components")]
    [SerializeField] private TextMeshPro resourceText;

    private int _currentValue;
    public ResourceCardParticle Particle;
    private GameManager _gameManager;

    public void Init(GameManager gameManager, int startingValue)
    {
        _gameManager = gameManager;
        Init(Data.GetName());
        _currentValue = startingValue;
        resourceText.text = _currentValue.ToString();
    }

    public void IncreaseResourceValue(int amount)
    {
        _currentValue += amount;
        resourceText.ChangeText(_currentValue.ToString());
    }

    public bool DecreaseResourceValue(int amount)
    {
        // The check runs before the subtraction, so it reports whether the full amount was
        // available even though the stored value is clamped afterwards: 3 minus 5 returns false
        // and leaves 0.
        bool result = (_currentValue - amount) >= 0;

        _currentValue -= amount;
        _currentValue = Mathf.Clamp(_currentValue, 0, int.MaxValue);
        resourceText.ChangeText(_currentValue.ToString());

        return result;
    }
    
    public int AmountLacking(int amount)
    {
        // Needing 7 with 4 on hand gives 3; with 10 on hand it gives 0.
        return Mathf.Max(0, amount - _currentValue);
    }

    public Resources GetCurrentResources()
    {
        Resources res = new Resources();
        res.AddAmount(Data.Type, _currentValue);
        return res;
    }
    
    public void AddConsumedBy(int eventID)
    {
        // The list keeps duplicates, and RemoveConsumedBy drops only the first matching ID.
        _consumedBy.Add(eventID);
    }
    
    public void RemoveConsumedBy(int eventID)
    {
        _consumedBy.Remove(eventID);
    }

    public override string ToString()
    {
        string resSprite = Data.Type.GetSpriteString();
        string resInfo = $"{Translate("you_have")} {_currentValue} {resSprite}.\n\n";

        if (Data.Type == EResource.Production)
        {
            // "#" in the translated text becomes the per-season rate with one decimal plus the
            // resource sprite; in the other branch "@" also becomes the translated name of the
            // resource type.
            resInfo += Translate("you_get_resources_from_prod").Replace("#", _gameManager.GetResourcePerSeason(Data.Type).ToString("F1") + " " + resSprite);
            resInfo += "\n\n" + Translate("people_consume_resource");
        }
        else
        {
            resInfo += Translate("you_get_resources_from_x").Replace("#", _gameManager.GetResourcePerSeason(Data.Type).ToString("F1") + " " + resSprite).Replace("@", Translate(Data.Type.ToString()));
        }

        if (_consumedBy.Count > 0)
        {
            resInfo += "\n\n" + Translate("resource_consumed_by_events");

            for (int i = 0; i < _consumedBy.Count; i++)
            {
                int id = _consumedBy[i];
                resInfo += "\n • " + _gameManager.GetEventDataByID(id).GetName();
            }
        }
        
        return resInfo;
    }
    
    public void SetValue(int value)
    {
        _currentValue = value;
        _currentValue = Mathf.Clamp(_currentValue, 0, int.MaxValue);
        resourceText.ChangeText(_currentValue.ToString());
    }
    
    private string Translate(string key)
    {
        // Converts the key through I2 Localization's LocalizedString to get the text for the
        // current language.
        return (string)(LocalizedString)key;
    }

    private List<int> _consumedBy = new List<int>();
}
