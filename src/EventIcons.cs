/*
 * Maps resources, sectors and events to effect icons. The add flag chooses the matching set's Plus
 * or Minus sprite; sectorless cards that are added as a negative get a red variant. Events choose
 * between a game-over icon and a plain event icon.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "EventIcons", menuName = "Scriptable Objects/Event Icons")]
public class EventIcons : ScriptableObject
{
    [System.Serializable]
    public class BinaryEffectIcon
    {
        public Sprite Plus;
        public Sprite Minus;
        public Sprite PlusRed;
    }
    
    [System.Serializable]
    public class EventEffectIcon
    {
        public Sprite PlusRed;
        public Sprite PlusRedEvent;
        public Sprite PlusRedGameOver;
    }

    public BinaryEffectIcon ProductionResource;
    public BinaryEffectIcon PeopleResource;
    public BinaryEffectIcon ScienceResource;
    
    public BinaryEffectIcon IndustryCard;
    public BinaryEffectIcon EcosystemsCard;
    public BinaryEffectIcon PeopleCard;
    public BinaryEffectIcon ScienceCard;
    public BinaryEffectIcon WhiteCard;

    public EventEffectIcon EventCard;
    public BinaryEffectIcon Emissions;
    public Sprite GameOver;

    public Color PositiveColor;
    public Color NegativeColor;

    /// <summary>
    /// Only Production, People and Science have icons; any other resource returns null.
    /// </summary>
    public Sprite GetIcon(EResource resource, bool add)
    {
        switch (resource)
        {
                
            case EResource.Production:
                if (!add)
                {
                    return ProductionResource.Minus;
                }
                return ProductionResource.Plus;
            case EResource.People:
                if (!add)
                {
                    return PeopleResource.Minus;
                }
                return PeopleResource.Plus;
            case EResource.Science:
                if (!add)
                {
                    return ScienceResource.Minus;
                }
                return ScienceResource.Plus;

        }
        return null;
    }


    /// <summary>
    /// isNegative is read only for ESectorType.None, where an addition picks PlusRed instead of
    /// Plus. Removals use Minus for every listed sector, and unlisted sectors return null.
    /// </summary>
    public Sprite GetIcon(ESectorType sectorType, bool add, bool isNegative)
    {
        switch (sectorType)
        {

            case ESectorType.Industry:
                if (!add)
                {
                    return IndustryCard.Minus;
                }
                return IndustryCard.Plus;
            case ESectorType.People:
                if (!add)
                {
                    return PeopleCard.Minus;
                }
                return PeopleCard.Plus;
            case ESectorType.Ecosystems:
                if (!add)
                {
                    return EcosystemsCard.Minus;
                }
                return EcosystemsCard.Plus;
            case ESectorType.Science:
                if (!add)
                {
                    return ScienceCard.Minus;
                }
                return ScienceCard.Plus;
            case ESectorType.None:
                if (!add)
                {
                    return WhiteCard.Minus;
                }
                else
                {
                    if (!isNegative)
                    {
                        return WhiteCard.Plus;
                    }
                    else
                    {
                        return WhiteCard.PlusRed;
                    }
                }

        }
        return null;
    }

    public Sprite GetEventIcon(bool gameover)
    {
        // true picks PlusRedGameOver, false picks PlusRedEvent.
        return (gameover) ? EventCard.PlusRedGameOver : EventCard.PlusRedEvent;
    }
}
