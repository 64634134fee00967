/// <summary>
/// Declares the enums for event subsectors, alignment, card effect types, rarity, card categories,
/// event spawn sources and audio type. Most start with None, so their default zero value is None,
/// but EEventSpawnType puts None last, so its default is Random.
/// </summary>
public enum EEventSubSector
{
    None,
    Disaster,
    Opportunity
}

public enum EAlign
{
    None,
    AlignRight,
    AlignLeft,
    AlignBottom,
    AlignTop
}

public enum EEffectType
{
    None,
    AddResource,
    RemoveResource,
    RemoveCard,
    AddCard,
    AddEmissions,
    GameOver
}

public enum ERarity
{
    None,
    Common,
    Rare,
    Legendary,
    Bronze,
    Win,
    HideInEnc
}

public enum ECategory
{
    None,
    Robotics,
    Renewable,
    Restoration,
    Fossil,
    Equality,
    Society,
    Lifestyle,
    Preservation,
    Geoengineering,
    CarbonSinks,
    People,
    Food,
    Nuclear
}

public enum EEventSpawnType
{
    Random,
    FromTippingPoint,
    FromEvent,
    Hunger,
    FromCard,
    None
}

public enum AudioType
{
    Sound,
    Music
}
