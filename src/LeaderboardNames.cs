/// <summary>
/// Eight leaderboard identifiers: four win boards, then four HC boards repeating those four names
/// in the same order.
/// </summary>
public enum LeaderboardNames
{
    IndustryWinLeaderboard,
    EcosystemsWinLeaderboard,
    PeopleWinLeaderboard,
    ScienceWinLeaderboard,

    HCIndustry,
    HCEcosystems,
    HCPeople,
    HCScience
}
