namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Response status for attempted quest milestone claim.
    /// </summary>
    public enum QuestClaimMilestoneStatus
    {
        /// <summary>
        /// Milestone successfully claimed.
        /// </summary>
        Success = 0,

        /// <summary>
        /// The milestone was already claimed.
        /// </summary>
        MilestoneAlreadyClaimed = 5,

        /// <summary>
        /// Bad input was provided.
        /// </summary>
        BadInput = 1,

        /// <summary>
        /// Internal error occurred.
        /// </summary>
        InternalError = 2,

        /// <summary>
        /// The milestone was not successfully claimed. This is a non-recoverable scenario.
        /// </summary>
        MilestoneClaimFailed = 6,

        /// <summary>
        /// The operation was not authorized.
        /// </summary>
        NotAuthorized = 3,

        /// <summary>
        /// The operation timed out.
        /// </summary>
        Timeout = 4
    }
}
