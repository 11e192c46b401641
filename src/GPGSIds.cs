/*
 * The leaderboard ids of the game services, one per scored level (MainMenu.SaveLeaderboardScore):
 * Basic, Pro and Master. Placeholders until the game's own ids are filled in.
 */
public static class GPGSIds
{
    public const string leaderboard_emerald_forest_medium = "leaderboard_basic"; // Basic
    public const string leaderboard_thirsty_desert_medium = "leaderboard_pro"; // Pro
    public const string leaderboard_iceberg_bay_medium = "leaderboard_master"; // Master
}
