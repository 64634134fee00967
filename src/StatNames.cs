/// <summary>
/// Int-backed stat identifiers numbered 0 to 11 in order, so inserting a member shifts every later
/// value.
/// </summary>
public enum StatNames : int
{
    ClimateBuilder_Stat = 0,
    Crises_Stat,
    WinAll_Stat,
    WinStreak_Stat,
    CardAggregated_Stat,
    CrisesAggregated_Stat,
    WinIndustry_Stat,
    WinEcosystems_Stat,
    WinPeople_Stat,
    WinScience_Stat,
    
    WinAggregate_Stat,
    SectorCards_Stat
}
