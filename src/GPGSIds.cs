/// <summary>
/// Gathers 36 string constants so other code can name each entry instead of repeating its literal
/// value. The achievement_ prefix marks 28 of them and the leaderboard_ prefix marks 8. The two
/// kinds are interleaved rather than grouped.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// As const fields, the values are copied into each calling assembly when it compiles, so a
    /// changed value reaches callers in other assemblies only after they are rebuilt.
    /// </summary>
    public const string achievement_win90rounds = "<achievement_win90rounds_id>";
    public const string achievement_winvr = "<achievement_winvr_id>";
    public const string achievement_climate_winner = "<achievement_climate_winner_id>";
    public const string achievement_allcards = "<achievement_allcards_id>";
    public const string achievement_20crises = "<achievement_20crises_id>";
    public const string leaderboard_industry = "<leaderboard_industry_id>";
    public const string achievement_climate_builder = "<achievement_climate_builder_id>";
    public const string achievement_zeroemissions = "<achievement_zeroemissions_id>";
    public const string achievement_winindustry = "<achievement_winindustry_id>";
    /// <summary>
    /// Each leaderboard for ecosystems, science, people and industry has a plain form and a
    /// hardcore_ form, and these four pairs make up all eight leaderboard entries.
    /// </summary>
    public const string leaderboard_hardcore_ecosystems = "<leaderboard_hardcore_ecosystems_id>";
    public const string leaderboard_ecosystems = "<leaderboard_ecosystems_id>";
    public const string achievement_winecosystems = "<achievement_winecosystems_id>";
    /// <summary>
    /// The winbefore1stpoint, winbefore2ndpoint and winbefore3rdpoint entries form a numbered
    /// series, as do 20crises and 100crises, but each is a separate constant with its own value.
    /// </summary>
    public const string achievement_winbefore1stpoint = "<achievement_winbefore1stpoint_id>";
    public const string achievement_winhardcore = "<achievement_winhardcore_id>";
    public const string achievement_jack_of_all_sectors = "<achievement_jack_of_all_sectors_id>";
    public const string achievement_climate_explorer = "<achievement_climate_explorer_id>";
    public const string achievement_windespite7thpoint = "<achievement_windespite7thpoint_id>";
    public const string achievement_winstreak = "<achievement_winstreak_id>";
    public const string achievement_winbefore3rdpoint = "<achievement_winbefore3rdpoint_id>";
    public const string leaderboard_hardcore_science = "<leaderboard_hardcore_science_id>";
    public const string achievement_100crises = "<achievement_100crises_id>";
    public const string achievement_winpeople = "<achievement_winpeople_id>";
    public const string achievement_winfracking = "<achievement_winfracking_id>";
    public const string leaderboard_people = "<leaderboard_people_id>";
    public const string achievement_winall = "<achievement_winall_id>";
    public const string leaderboard_hardcore_people = "<leaderboard_hardcore_people_id>";
    /// <summary>
    /// Round counts such as 60, 90 and hardcore 80 appear only in the names, so nothing here ties a
    /// constant to a number of rounds.
    /// </summary>
    public const string achievement_winhardcore80rounds = "<achievement_winhardcore80rounds_id>";
    public const string achievement_win60rounds = "<achievement_win60rounds_id>";
    public const string leaderboard_science = "<leaderboard_science_id>";
    public const string achievement_wingenetics = "<achievement_wingenetics_id>";
    public const string achievement_winnotech = "<achievement_winnotech_id>";
    public const string achievement_winscience = "<achievement_winscience_id>";
    public const string achievement_win20thcentury = "<achievement_win20thcentury_id>";
    public const string achievement_winbefore2ndpoint = "<achievement_winbefore2ndpoint_id>";
    public const string achievement_airconditioned_paradise = "<achievement_airconditioned_paradise_id>";
    public const string leaderboard_hardcore_industry = "<leaderboard_hardcore_industry_id>";
}
