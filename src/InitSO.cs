/*
 * Holds the starting configuration in one asset: ids of winning and special cards, year and round
 * limits, starting resources, tuning multipliers, and sector and category colors. The ToColor
 * overloads map ECategory or ESectorType values to these colors, with grey for any value they do
 * not list.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "InitData", menuName = "Scriptable Objects/Init")]
public class InitSO : ScriptableObject
{

    [Header("Winning card ids")]
    public int Industry22Id;
    public int Ecosystems22Id;
    /// <summary>
    /// Assets that stored this value under the name PeopleId load it into EcosymbiosisId.
    /// </summary>
    [FormerlySerializedAs("PeopleId")] 
    public int EcosymbiosisId;
    public int NewPlanetId;
    public int ThermostatId;
    public int NoTechId;

    [Header("Special card ids")]
    public int Industry20Id;

    public int FrackingId;
    [Tooltip("VR Utopia")]
    public int VRId;
    [Tooltip("Genetical Utopia")]
    public int GeneticsId;
    public int[] EasterEggCards;

    /// <summary>
    /// Field initializers below are only defaults for newly created assets; values saved in the
    /// asset replace them on load.
    /// </summary>
    public int Year;
    public int MaxRounds;
    public float FastForwardSpeedup = 3f;
    [Tooltip("Max emission bar value")] public int MaxEmissions = 3000;

    public Resources StartingResources = new()
    {
        Production = 2,
        People = 1,
        Science = 1,
    };
    
    public Resources StartingResourcesHC = new()
    {
        Production = 1,
        People = 1,
        Science = 1,
    };
    
    public float OneTimerTick = 60f;

    public float CostMultiplicator = 1.5f;
    public float HcTippingPointsMultiplicator = 0.8f;
    public int RemoveMaxEmissionPerRound = 3;

    [Header("Colors")]
    public Color WarningColor;

    public Color EmissionsColor;

    [Header("Sector colors")]
    public Color Industry;

    public Color People;
    public Color Science;
    public Color Ecosystems;

    [Header("Category colors")]
    public Color Robotics;

    public Color Renewable;
    public Color Restoration;
    public Color Fossil;
    public Color Equality;
    public Color Society;
    public Color Lifestyle;
    public Color Preservation;
    public Color Geoengineering;
    public Color CarbonSinks;
    public Color Food;
    public Color PeopleCategory;

    public Color ToColor(ECategory category)
    {
        Color returnCol;
        switch (category)
        {
            case ECategory.Robotics:
                returnCol = Robotics;
                break;
            case ECategory.Renewable:
                returnCol = Renewable;
                break;
            case ECategory.Restoration:
                returnCol = Restoration;
                break;
            case ECategory.Fossil:
                returnCol = Fossil;
                break;
            case ECategory.Equality:
                returnCol = Equality;
                break;
            case ECategory.Society:
                returnCol = Society;
                break;
            case ECategory.Lifestyle:
                returnCol = Lifestyle;
                break;
            case ECategory.Preservation:
                returnCol = Preservation;
                break;
            case ECategory.Geoengineering:
                returnCol = Geoengineering;
                break;
            case ECategory.CarbonSinks:
                returnCol = CarbonSinks;
                break;
            // ECategory.People maps to PeopleCategory, not to the People field, which holds the
            // sector color.
            case ECategory.People:
                returnCol = PeopleCategory;
                break;
            case ECategory.Food:
                returnCol = Food;
                break;
            // Any category without a case comes back grey.
            default:
                returnCol = Color.grey;
                break;
        }

        return returnCol;
    }

    public Color ToColor(ESectorType sectorType)
    {
        Color returnCol;
        // ESectorType.None and any other unlisted sector come back grey.
        switch (sectorType)
        {
            case ESectorType.Industry:
                returnCol = Industry;
                break;
            case ESectorType.People:
                returnCol = People;
                break;
            case ESectorType.Ecosystems:
                returnCol = Ecosystems;
                break;
            case ESectorType.Science:
                returnCol = Science;
                break;
            default:
                returnCol = Color.grey;
                break;
        }

        return returnCol;
    }

    /// <summary>
    /// Range limits the inspector slider to 0–0.1; values set from code are not clamped.
    /// </summary>
    [Range(0f, 0.1f)] public float EventChanceBias = 0.005f;
}
