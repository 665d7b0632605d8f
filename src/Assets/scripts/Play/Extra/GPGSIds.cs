// Stands for the class the Google Play Games setup generates from the game's resource IDs (placeholder ID).
public static class GPGSIds
{
    public const string leaderboard_leaderboard = "CgkI_leaderboard";
}
