/// <summary>
/// Achievement and leaderboard ids passed to Play Games calls. As const fields, their values are
/// copied into each referencing assembly at compile time, so a changed value takes effect only
/// after those assemblies are rebuilt.
/// </summary>
public static class GooglePlayGamesConstants
{
    /// <summary>
    /// Holds 28 public string constants: 23 achievement ids, whose names start with achievement_,
    /// and 5 leaderboard ids, whose names start with leaderboard_. The two kinds are interleaved
    /// with no grouping, so find an entry by its name, not by its position, when adding or changing
    /// one. Each field name stays the same wherever it is referenced.
    /// </summary>
    public const string achievement_robbery_oil = "ACHIEVEMENT_ID_ROBBERY_OIL";
    /// <summary>
    /// Leaderboard id. The other four leaderboard fields are leaderboard_world_wide_battle,
    /// leaderboard_companies, leaderboard_base and leaderboard_provinces.
    /// </summary>
    public const string leaderboard_battle = "LEADERBOARD_ID_BATTLE";
    public const string achievement_world_wide_battle_rank = "ACHIEVEMENT_ID_WORLD_WIDE_BATTLE_RANK";
    public const string achievement_respect = "ACHIEVEMENT_ID_RESPECT";
    public const string achievement_at_eye_level = "ACHIEVEMENT_ID_AT_EYE_LEVEL";
    public const string leaderboard_world_wide_battle = "LEADERBOARD_ID_WORLD_WIDE_BATTLE";
    public const string achievement_my_units = "ACHIEVEMENT_ID_MY_UNITS";
    public const string leaderboard_companies = "LEADERBOARD_ID_COMPANIES";
    public const string achievement_my_training_center = "ACHIEVEMENT_ID_MY_TRAINING_CENTER";
    public const string achievement_last_man_standing = "ACHIEVEMENT_ID_LAST_MAN_STANDING";
    public const string leaderboard_base = "LEADERBOARD_ID_BASE";
    public const string achievement_my_private_military_company = "ACHIEVEMENT_ID_MY_PRIVATE_MILITARY_COMPANY";
    public const string achievement_organ_donor = "ACHIEVEMENT_ID_ORGAN_DONOR";
    public const string achievement_occupier = "ACHIEVEMENT_ID_OCCUPIER";
    public const string achievement_greatness = "ACHIEVEMENT_ID_GREATNESS";
    public const string achievement_my_mercs = "ACHIEVEMENT_ID_MY_MERCS";
    /// <summary>
    /// One of the five robbery achievement ids. The others are oil, gold, cobalt and credits, and
    /// they are scattered through the list rather than kept together.
    /// </summary>
    public const string achievement_robbery_uranium = "ACHIEVEMENT_ID_ROBBERY_URANIUM";
    public const string achievement_rip = "ACHIEVEMENT_ID_RIP";
    public const string achievement_world_wide_battle_level = "ACHIEVEMENT_ID_WORLD_WIDE_BATTLE_LEVEL";
    public const string achievement_loyalty = "ACHIEVEMENT_ID_LOYALTY";
    public const string achievement_robbery_gold = "ACHIEVEMENT_ID_ROBBERY_GOLD";
    public const string achievement_robbery_cobalt = "ACHIEVEMENT_ID_ROBBERY_COBALT";
    public const string achievement_robbery_credits = "ACHIEVEMENT_ID_ROBBERY_CREDITS";
    public const string achievement_bigger_better_stronger = "ACHIEVEMENT_ID_BIGGER_BETTER_STRONGER";
    public const string leaderboard_provinces = "LEADERBOARD_ID_PROVINCES";
    public const string achievement_victory = "ACHIEVEMENT_ID_VICTORY";
    public const string achievement_my_command_center = "ACHIEVEMENT_ID_MY_COMMAND_CENTER";
    public const string achievement_lunchtime = "ACHIEVEMENT_ID_LUNCHTIME";
}
