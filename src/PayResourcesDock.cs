/*
 * Lets the player move coins one at a time from the board's stock into a pending payment for the
 * displayed card. Each coin tap adds a unit until the cost is met. The confirm button appears only
 * when the held amounts equal the cost exactly. Confirming hands the held resources to the card's
 * StartUpgrading. Opening or closing returns anything still held to the board.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UI;
using UnityEngine;
using UnityEngine.TextCore;
using UnityEngine.Events;
using I2.Loc;

public class PayResourcesDock : MonoBehaviour
{
    [Header("Upgrade Specific")]
    [SerializeField] private Button confirmButton;
    [SerializeField] private TMPro.TextMeshPro confirmButtonText;
    [Header("Resource Buttons")]
    [SerializeField] private CoinPriceDisplay productionCoin;
    [SerializeField] private CoinPriceDisplay peopleCoin;
    [SerializeField] private CoinPriceDisplay scienceCoin;

    /// <summary>
    /// Maps each resource to its coin display and is used to route taps, count coins and find
    /// positions.
    /// </summary>
    private Dictionary<EResource, CoinPriceDisplay> _coins;
    /// <summary>
    /// Amounts moved into the payment so far; _resourcesCost is the target they are compared with.
    /// </summary>
    private Resources _resources;
    private Resources _resourcesCost;

    private ResourcesController _resourcesController;
    private LeftInfoPanel _leftInfoPanel;

    [HideInInspector] public UnityEvent OnResChange;

    private bool _open;

    public void Init(GameManager gameManager)
    {
        _leftInfoPanel = gameManager.LeftInfoPanel;
        _resourcesController = gameManager.Resources;

        confirmButton.OnSelect.AddListener(PayResources);
        confirmButton.gameObject.SetActive(false);

        _coins = new Dictionary<EResource, CoinPriceDisplay>()
        {
            {EResource.Production, productionCoin},
            {EResource.People, peopleCoin},
            {EResource.Science, scienceCoin}
        };

        foreach ((EResource resource, CoinPriceDisplay coin) in _coins)
        {
            // In C# each foreach iteration declares fresh variables, so every lambda keeps its own
            // resource.
            coin.Tapped.AddListener(() => AddResourceFromBoard(resource));
        }
        
        gameObject.SetActive(false);
    }

    public void Open(Resources resourcesCost)
    {
        gameObject.SetActive(true);
        // Refunds coins held for the previous card before the new cost replaces the old one.
        ReturnAllResourcesToBoard();

        _resourcesCost = resourcesCost;
        foreach ((EResource resource, CoinPriceDisplay coin) in _coins)
        {
            coin.SetRequiredAmount(resourcesCost.GetAmount(resource));
            coin.EnableInput();
        }

        // The button label depends on the card type; for SectorCard it is set in
        // CheckConfirmButton.
        if (_leftInfoPanel.TimedCard is EventCard)
        {
            LocalizedString text = "mitigate";
            confirmButtonText.text = text;
        }
        else if (_leftInfoPanel.TimedCard is UpgradeCard card)
        {
            LocalizedString text = card.Data.ReplacedByUpgrade ? "replace_button" : "create_button";
            confirmButtonText.text = text;
        }

        CheckConfirmButton();
        _open = true;
        // Input on every coin is enabled again one frame later.
        StartCoroutine(InputHotFix());
    }

    private IEnumerator InputHotFix()
    {
        yield return null;
        foreach ((EResource _, CoinPriceDisplay coin) in _coins)
        {
            coin.EnableInput();
        }
    }
    
    private void AddResourcesFromBoard(Resources resources)
    {
        for (int i = 0; i < resources.Production; i++)
        {
            AddResourceFromBoard(EResource.Production);
        }

        for (int i = 0; i < resources.People; i++)
        {
            AddResourceFromBoard(EResource.People);
        }

        for (int i = 0; i < resources.Science; i++)
        {
            AddResourceFromBoard(EResource.Science);
        }
    }

    /// <summary>
    /// Adds a single unit. It does nothing once the cost for that type is met, and it flashes the
    /// coin when the board lacks the resource. With a cost of 2 People and 2 held, a tap returns
    /// early.
    /// </summary>
    private void AddResourceFromBoard(EResource type)
    {
        var currentAmount = _resources.GetAmount(type);
        if (currentAmount >= _resourcesCost.GetAmount(type))
            return;
        if (!_resourcesController.HasEnoughResource(type, 1))
        {
            _coins[type].SignalUnavailable();
            return;
        }

        _resources.AddAmount(type, 1);
        _resourcesController.RemoveResources(type, 1, GetPos(type), false, false);
        _coins[type].AddOne();

        // Passes the count before this coin, so the first coin plays with 0.
        SoundManager.PlayCoinSpent(_resources.GetAmount(type) - 1);
        CheckConfirmButton();

        OnResChange.Invoke();
    }

    /// <summary>
    /// Gives the amount back to the board controller only when RemoveResource reports that enough
    /// was held.
    /// </summary>
    public bool RemoveResourceAndReturnToBoard(EResource type, int amount = 1)
    {
        if (!RemoveResource(type, amount))
            return false;
        
        _resourcesController.AddResources(type, amount, GetPos(type), false);

        return true;
    }

    public bool RemoveResource(EResource type, int amount = 1)
    {
        // Computed before clamping. With 1 held and 3 removed, it returns false, the amount clamps
        // to 0 and RemoveOne still runs three times.
        var toReturn = (_resources.GetAmount(type) - amount) >= 0;

        _resources.AddAmount(type, -amount);
        _resources.Clamp0();

        for (int i = 0; i < amount; i++)
        {
            _coins[type].RemoveOne();
        }
        
        CheckConfirmButton();
        
        OnResChange.Invoke();

        return toReturn;
    }

    public Resources GetCurrentResources()
    {
        return _resources;
    }

    private void PayResources()
    {
        StartCoroutine(PayResourcesCoroutine());
    }

    IEnumerator PayResourcesCoroutine()
    {
        // The held resources are swapped for an empty set before Close, so its refund finds
        // nothing and the payment goes to the card.
        var res = _resources;
        _resources = new Resources();
        if (_leftInfoPanel.TimedCard != null)
            _leftInfoPanel.TimedCard.StartUpgrading(res, _leftInfoPanel.CardUpgradeDock.CurrentlySelectedID());
        _leftInfoPanel.Close();
        yield return null;
    }

    public void CheckConfirmButton()
    {
        if (_leftInfoPanel.TimedCard is SectorCard)
        {
            LocalizedString text =
                (_leftInfoPanel.CardUpgradeDock.CurrentlySelectedID() == SectorCard.ZoneIncreaseID)
                    ? "increase_button"
                    : "create_button";
            confirmButtonText.text = text;
        }

        var before = confirmButton.gameObject.activeSelf;
        bool show = false;

        // Equality means an exact match on the cost; with too few coins the button stays hidden.
        show = _resources.Equals(_resourcesCost);

        confirmButton.gameObject.SetActive(show);
        if (!before && show)
        {
            // The pop-in scale animation plays only when the button goes from hidden to shown.
            confirmButton.transform.DOScale(0.8f, 0.2f).From().SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// The coin's transform is what the board controller gets as the position for each transfer.
    /// </summary>
    private Transform GetPos(EResource type)
    {
        if (_coins[type] == null)
            return null;
        return _coins[type].transform;
    }

    private void ReturnAllResourcesToBoard()
    {
        if (_resources.Production > 0)
            RemoveResourceAndReturnToBoard(EResource.Production, _resources.Production);
        if (_resources.People > 0)
            RemoveResourceAndReturnToBoard(EResource.People, _resources.People);
        if (_resources.Science > 0)
            RemoveResourceAndReturnToBoard(EResource.Science, _resources.Science);
    }

    public void Close()
    {
        // The flag means repeated closes skip the refund and deactivation.
        if (!_open)
            return;

        ReturnAllResourcesToBoard();
        gameObject.SetActive(false);
        _open = false;
    }
}
