/*
 * Shows the card an upgrading card will turn into: Init stores the game manager that Open needs to
 * draw the card face and hides the panel, Open shows it, and Close hides it again.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

/// <summary>
/// Left panel section showing the card that an upgrading card is turning into.
/// </summary>
public class UpgradingDock : MonoBehaviour
{
    [SerializeField] private TextMeshPro header;
    [SerializeField] private UpgradeCardGFX upgradeCardGfx;

    private GameManager _gameManager;

    public void Init(GameManager gameManager)
    {
        _gameManager = gameManager;
        gameObject.SetActive(false);
    }

    public void Open(UpgradeCardSO upgradingTo, bool replacedByUpgrade)
    {
        gameObject.SetActive(true);
        // The header says whether the new card will take the upgrading card's place or be added
        // next to it.
        LocalizedString headerText = replacedByUpgrade ? "ui/replacing" : "ui/upgrading";
        header.text = headerText;
        upgradeCardGfx.Init(_gameManager, upgradingTo);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
