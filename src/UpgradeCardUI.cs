/*
 * Input and display wrapper for one upgrade card held in a CardUpgradeDock. Init checks and stores
 * the card data and its dock slot index and sets up the graphics, and a touch that begins inside
 * the collider tells the dock which slot was chosen. The getters read the stored data, so they
 * need Init to have run. Highlight fades an overlay in or out, and ShowAvailable sets saturation
 * and hides the cog.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class UpgradeCardUI : BaseInputHandler
{
    [SerializeField] private BoxCollider2D boxCollider;
    [SerializeField] private UpgradeCardGFX upgradeCardGfx;
    [SerializeField] private SpriteRenderer highlight;
    private CardUpgradeDock _cardUpgradeDock;

    public string GetName()
    {
        return upgradeCardGfx.GetName();
    }

    private UpgradeCardSO _cardData;
    private int _dockIndex;

    public int GetID()
    {
        return _cardData.Id;
    }

    public ESectorType GetSector()
    {
        return _cardData.SectorType;
    }

    public Resources GetCost()
    {
        return _cardData.UpgradeCostCurrent;
    }

    public UpgradeCardSO GetData()
    {
        return _cardData;
    }

    public void Init(GameManager gameManager, CardUpgradeDock cardUpgradeDock, UpgradeCardSO data, int index)
    {
        // Null data throws before the graphics or any field is changed.
        if (data == null) throw new Exception("data cannot be null " + data);
        upgradeCardGfx.Init(gameManager, data);
        _cardData = data;
        _cardUpgradeDock = cardUpgradeDock;
        _dockIndex = index;
        
        // The highlight starts fully transparent without a tween, and the card then starts greyed
        // out as unavailable.
        highlight.color = Color.clear;

        ShowAvailable(false);
    }

    public override bool HandleInput(Vector2 inputPos, Vector3 inputHUD, Vector3 inputWorld, bool begun, bool moved,
        bool ended)
    {
        // Without a collider the card never takes input.
        if (boxCollider == null) return false;

        if (begun)
        {
            // Only the start of a touch is handled, and true reports the input as used; moves and
            // releases are ignored.
            if (boxCollider.bounds.Contains(inputHUD))
            {
                _cardUpgradeDock.Select(_dockIndex);
                return true;
            }
        }

        return false;
    }

    public void Highlight()
    {
        // Fades the highlight to white over 0.2 s; DisableHighlight fades it back to clear.
        highlight.DOColor(Color.white, 0.2f);
    }

    public void DisableHighlight()
    {
        highlight.DOColor(Color.clear, 0.2f);
    }

    public void ShowAvailable(bool available)
    {
        // Available cards are fully saturated and others drop to 0.3; the cog is hidden either
        // way.
        upgradeCardGfx.SaturationTo(available ? 1 : 0.3f);
        upgradeCardGfx.ShowCog(false);
    }
}
