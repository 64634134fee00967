/*
 * Owns the resource cards and routes every gain and spend through them. Init must run first: it
 * stores the GameManager and seeds each card from the hardcore or normal starting amounts. Each
 * non-zero gain plays a sound, raises the card's value, animates particles and raises OnResChange.
 * A spend the card can't cover may fall back to the left info panel. The class also records which
 * events consume each resource type, and can set card values straight from a save.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

public class ResourcesController : MonoBehaviour
{
    public List<ResourceCard> Resources;
    GameManager _gameManager;
    /// <summary>
    /// Raised after each non-zero gain and each removal the card covers; SetStartingResources, Load
    /// and the left-panel fallback do not raise it.
    /// </summary>
    [HideInInspector] public UnityEvent OnResChange;
    
    public void Init(GameManager gameManager)
    {
        _gameManager = gameManager;
        Resources res = GameSettings.HardcoreModeOn ? _gameManager.InitData.StartingResourcesHC : _gameManager.InitData.StartingResources;
        SetStartingResources(res);
    }

    public void SetStartingResources(Resources res)
    {
        foreach (var resourceCard in Resources)
        {
            // Each card picks out the amount matching its own Data.Type.
            resourceCard.Init(_gameManager, res.GetAmount(resourceCard.Data.Type));
        }
    }

    public void AddResources(Resources resources, Transform origin, bool slow = false)
    {
        //ignore zeroes
        if (resources.Production > 0)
        {
            // Negative components are skipped too, so this overload never lowers a value.
            AddResources(EResource.Production, resources.Production, origin, slow);
        }
        if (resources.People > 0)
        {
            AddResources(EResource.People, resources.People, origin, slow);
        }
        if (resources.Science > 0)
        {
            AddResources(EResource.Science, resources.Science, origin, slow);
        }
    }

    public void AddResources(EResource type, int amount, Transform origin, bool slow = false)
    {
        if (amount == 0)
        {
            return;
        }
        
        SoundManager.PlayRandom(EAudioClipGroup.G_Money_gain);
        // FirstOrDefault returns the first card with this type, or null when no card has it.
        ResourceCard res = GetResourceByType(type);
        res.IncreaseResourceValue(amount);
        res.Particle.ReturnParticle(amount, origin, slow);
        OnResChange.Invoke();
    }

    public bool RemoveResources(EResource type, int amount, Transform origin, bool allowStealingFromLeftPanel = true, bool slow = false)
    {
        if (amount == 0)
        {
            return true;
        }
        ResourceCard res = GetResourceByType(type);
        // Taken before DecreaseResourceValue, so it measures the shortfall against the value
        // before this removal.
        int remainingAmount = res.AmountLacking(amount);
        if (res.DecreaseResourceValue(amount))
        {
            OnResChange.Invoke();
            res.Particle.SendParticle(amount, origin, slow);
            
            return true;
        }
        else
        {
            // When the card can't pay, the lacking part is requested from the left info panel
            // instead, and no OnResChange or card particles follow. With stealing disallowed the
            // result is simply false.
            return allowStealingFromLeftPanel && _gameManager.LeftInfoPanel.RemoveResources(type, remainingAmount, transform);
        }
    }

    public bool HasEnoughResource(EResource type, int amount = 1)
    {
        // Sums every card's current resources first, so the check counts all cards of that type.
        var cur = GetCurrentResources();
        return cur.GetAmount(type) >= amount;
    }
    
    public bool RemoveResources(Resources res, Transform origin, bool slow = false)
    {
        int people = res.GetAmount(EResource.People);
        int science = res.GetAmount(EResource.Science);
        int production = res.GetAmount(EResource.Production);
        // The non-short-circuit & attempts all three removals even when one fails. The result is
        // true only if all succeed; for example, a failed People removal still lets Science and
        // Production be deducted.
        return RemoveResources(EResource.People, people, origin, true, slow) &
               RemoveResources(EResource.Science, science, origin, true, slow) &
               RemoveResources(EResource.Production, production, origin, true, slow);
    }

    /// <summary>
    /// Registers the event only against the types it actually costs, that is, positive components.
    /// </summary>
    public void AddConsumedBy(Resources resources, int eventID)
    {
        if (resources.Production > 0 )
        {
            GetResourceByType(EResource.Production).AddConsumedBy(eventID);
        }
        if(resources.People > 0 )
        {
            GetResourceByType(EResource.People).AddConsumedBy(eventID);
        }
        if(resources.Science > 0 )
        {
            GetResourceByType(EResource.Science).AddConsumedBy(eventID);
        }
    }

    public void RemoveConsumedBy(Resources resources, int eventID)
    {
        if(resources.Production > 0 )
        {
            GetResourceByType(EResource.Production).RemoveConsumedBy(eventID);
        }
        if(resources.People > 0 )
        {
            GetResourceByType(EResource.People).RemoveConsumedBy(eventID);
        }
        if(resources.Science > 0 )
        {
            GetResourceByType(EResource.Science).RemoveConsumedBy(eventID);
        }
    }

    private ResourceCard GetResourceByType(EResource type)
    {
        return Resources.FirstOrDefault(x => x.Data.Type == type);
    }
    


    public Resources GetCurrentResources()
    {
        // Starts from an empty Resources and accumulates each card with the + operator.
        Resources res = new Resources();
        foreach (var r in Resources)
        {
            res += r.GetCurrentResources();
        }

        return res;
    }

    private EResource[] _resTypes =
    {
        EResource.People,
        EResource.Science,
        EResource.Production
    };
    /// <summary>
    /// Writes the values directly, with no sound, particles or OnResChange.
    /// </summary>
    public void Load(Resources saveFileResources)
    {
        GetResourceByType(EResource.People).SetValue(saveFileResources.People);
        GetResourceByType(EResource.Science).SetValue(saveFileResources.Science);
        GetResourceByType(EResource.Production).SetValue(saveFileResources.Production);
    }
}
