namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Flags to filter quests returned by <c>FetchQuests</c> method.
    /// </summary>
    [System.Flags]
    public enum QuestFetchFlags
    {
        /// <summary>
        /// All upcoming quests (that can be displayed).
        /// </summary>
        Upcoming = 1,

        /// <summary>
        /// All quests that are open for play.
        /// </summary>
        Open = 2,

        /// <summary>
        /// All quests that have been accepted.
        /// </summary>
        Accepted = 4,

        /// <summary>
        /// All quests that are completed.
        /// </summary>
        Completed = 8,

        /// <summary>
        /// All quests that have all rewards  complete.
        /// </summary>
        CompletedNotClaimed = 16,

        /// <summary>
        /// All quests that are expired.
        /// </summary>
        Expired = 32,

        /// <summary>
        /// All quests that are about to expire.
        /// </summary>
        EndingSoon = 64,

        /// <summary>
        /// All quests that are failed.
        /// </summary>
        Failed = 128,

        /// <summary>
        /// All quests regardless of state.
        /// </summary>
        All = -1
    }
}
