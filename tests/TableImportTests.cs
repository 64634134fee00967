using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TableImportTests
{
    [Fact]
    public void CardRowFillsCostsChancesAndFollowUps()
    {
        UpgradeCardSO card = ScriptableObject.CreateInstance<UpgradeCardSO>();
        card.LoadFromResponseData(new CardResponseData
        {
            ID = 7, Key = "mill", Sector = "Industry", Rarity = "Win", UpgradeCost = "2I+S", UpgradeTime = "3",
            UpgradesTo = "8+9", EventChances = "901+25%,902-10%", OnDestroyEvents = "903",
        });

        Assert.Equal("card_name/mill", card.NameLocKey);
        Assert.Equal(new Resources { Production = 2, Science = 1 }, card.UpgradeCostBase);
        Assert.Equal(new[] { 8, 9 }, card.UpgradesTo);
        Assert.Equal(ERarity.Win, card.Rarity);
        Assert.Equal(0.25f, card.EventChancesOnCreated[0].Chance, 3);
        Assert.Equal(-0.1f, card.EventChancesOnCreated[1].Chance, 3);
        Assert.Equal(new[] { 903 }, card.OnDestroyedEvents);
    }
}
