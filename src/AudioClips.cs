/// <summary>
/// Names every sound and music clip as an enum; the members take implicit values from 0 in
/// declaration order, so inserting or reordering one changes the number of every member after it.
/// </summary>
public enum EAudioClip
{
    bzz2_01,
    bzz2_02,
    bzz2_03,
    G_Card_burn_out,
    G_Card_burning_Loop,
    G_Card_pop_in,
    G_Ecosystem_Upgrade_Special,
    G_Ecosystem_Upgrade,
    G_Emmisions_limit,
    G_Emmisions_lower,
    G_Event_Alert_Loop,
    G_Event_Fail,
    G_Event_Mitigate_01,
    G_Event_spawn_01,
    G_Event_spawn_02,
    G_Event_spawn_03,
    G_Event_spawn_04,
    G_event_spawn_worst,
    G_Increase_Zone,
    G_Industry_Upgrade_Special,
    G_Industry_Upgrate,
    G_LOOSE,
    G_Money_gain_01,
    G_Money_gain_02,
    G_Money_gain_03,
    G_Money_gain_04,
    G_Money_gain_05,
    G_Money_Spent_01,
    G_Money_Spent_02,
    G_Money_Spent_03,
    G_Money_Spent_04,
    G_Money_Spent_05,
    G_Money_Spent_06,
    G_Money_Spent_07,
    G_People_Upgrade_Special,
    G_People_Upgrade,
    G_Science_Upgrade_Special,
    G_Science_Upgrade,
    G_WIN,
    I_Denied,
    I_Select_field_or_card,
    I_Select_time_FF,
    I_Select_time_Play_from_FF,
    I_Select_time_Play_from_stop,
    I_Select_time_Stop,
    I_Select_time,
    I_Select,
    M_Amb_Loop,
    M_beat_intense_Loop
}

/// <summary>
/// The group names match the shared stems of the numbered clips above, for example G_Money_gain for
/// G_Money_gain_01 to _05, while G_Money_Spent_More has no clip with that stem.
/// </summary>
public enum EAudioClipGroup
{
    G_Money_gain,
    G_Money_Spent,
    G_Event_spawn,
    bzz2,
    G_Money_Spent_More
}
