/*
 * Sector asset whose Cards list GetNewCards refills from the shared CardDataManagerSO; GetName
 * localizes the sector's enum name.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "SectorData", menuName = "Scriptable Objects/Sector")]
public class SectorCardSO : ScriptableObject
{
    public ESectorType Type;
    public UpgradeCardSO StartingCard;
    public Resources StartingZoneIncreaseCost;
    public float StartingSpeed;
    public CardDataManagerSO CardData;
    public List<UpgradeCardSO> Cards;

    public Sprite Background1;
    public Sprite Background2;
    public Sprite DefaultCardIllustration;

    /// <summary>
    /// Clears Cards, then adds this sector's cards in CardData order, skipping any card whose Id is
    /// already present, so only the first card with a given id is kept.
    /// </summary>
    public void GetNewCards()
    {
        var cardList = CardData.Cards.ToList().FindAll((card => card.SectorType == Type));
        Cards.Clear();

        foreach (var newCard in cardList)
        {
            if (Cards.Find(card => card != null && card.Id == newCard.Id) == null)
            {
                Cards.Add(newCard);
            }
        }
    }

    public string GetName()
    {
        LocalizedString localizedName = Type.ToString();
        return localizedName;
    }
}
