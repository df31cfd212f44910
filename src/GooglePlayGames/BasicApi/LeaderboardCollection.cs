namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The collection from which to load the scores.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Load the score information of the public data set. This is the global
        /// dataset that is available to all players.
        /// </summary>
        /// <remarks>
        /// Fetching public data could fail if invoked when the player is offline. Note
        /// that score information can be cached by the implementing library to
        /// alleviate this issue.
        /// </remarks>
        Public = 1,

        /// <summary>
        /// Load the score information of the social data set. This is the subset
        /// of the results from public that includes all scores of people to which
        /// the player is connected.
        /// </summary>
        /// <remarks>
        /// Fetching social data could fail if invoked when the player is offline. Note
        /// that score information can be cached by the implementing library to
        /// alleviate this issue.
        /// </remarks>
        Social = 2
    }
}
