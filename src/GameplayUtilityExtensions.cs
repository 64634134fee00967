/*
 * Extension helpers that map sectors to resources, compare a resource offer against a cost,
 * compute the difference and build inline sprite tags for text. Both comparisons walk every
 * EResource value, None included, and combine the per-resource checks with a running AND, so one
 * failing resource makes the result false.
 */
using System;

public static class GameplayUtilityExtensions
{
    public static EResource ToResource(this ESectorType sectorType)
    {
        switch (sectorType)
        {
            case ESectorType.Industry:
                return EResource.Production;
            case ESectorType.People:
                return EResource.People;
            case ESectorType.Ecosystems:
                // Ecosystems and Industry both map to Production.
                return EResource.Production;
            case ESectorType.Science:
                return EResource.Science;
            default:
                return EResource.None;
        }
    }

    /// <summary>
    /// True when the offer covers the current upgrade cost in every resource; a surplus is allowed,
    /// unlike in ResourcesEqualCost.
    /// </summary>
    public static bool EnoughResourcesToUpgrade(this UpgradeCardSO card, Resources resources)
    {
        bool enough = true;
        foreach (EResource e in Enum.GetValues(typeof(EResource)))
        {
            enough &= resources.GetAmount(e) >= card.UpgradeCostCurrent.GetAmount(e);
        }

        return enough;
    }

    /// <summary>
    /// EventCard.EnoughResources uses this. Example: a cost of 2 Production against an offer of 3
    /// Production gives false, because every amount must match exactly.
    /// </summary>
    public static bool ResourcesEqualCost(this Resources cost, Resources resources)
    {
        bool enough = true;
        foreach (EResource e in Enum.GetValues(typeof(EResource)))
        {
            enough &= cost.GetAmount(e) == resources.GetAmount(e);
        }

        return enough;
    }

    /// <summary>
    /// Values can be negative where the offer is below the cost.
    /// </summary>
    public static Resources GetExcessResources(this Resources cost, Resources resources)
    {
        // Only Production, People and Science are subtracted. Example: an offer of 5 Science
        // against a cost of 3 gives 2.
        return new Resources()
            {
                Production = resources.Production - cost.Production,
                People = resources.People - cost.People,
                Science = resources.Science - cost.Science
            };
    }

    public static string GetSpriteString(this EResource resource)
    {
        // Any resource other than the three cases gets sprite 0, the same as Production.
        int resourceInt = 0;
        switch (resource)
        {
            case EResource.People:
                resourceInt = 1;
                break;
            case EResource.Production:
                resourceInt = 0;
                break;
            case EResource.Science:
                resourceInt = 2;
                break;
        }

        return "<sprite=" + resourceInt + ">";
    }
}
