namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Specifies how the top scores are selected when loading from the server.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Select the top scores.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Select the scores around the current player.
        /// </summary>
        PlayerCentered = 2
    }
}
