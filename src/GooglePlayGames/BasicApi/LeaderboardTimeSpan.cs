namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Specifies the timespan of the requested data.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Data collected from today.
        /// </summary>
        Daily = 1,

        /// <summary>
        /// Data collected from the last 7 days.
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// Data collected over all time.
        /// </summary>
        AllTime = 3
    }
}
