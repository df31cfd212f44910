namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Response status for attempted quest acceptance.
    /// </summary>
    public enum QuestAcceptStatus
    {
        /// <summary>
        /// Quest was successfully accepted.
        /// </summary>
        Success = 0,

        /// <summary>
        /// Quest is no longer available. The UI uses this status code to
        /// trigger refreshing the data for quests and quest milestones.
        /// </summary>
        QuestNoLongerAvailable = 5,

        /// <summary>
        /// Quest has not yet started.
        /// </summary>
        QuestNotStarted = 6,

        /// <summary>
        /// Bad input was provided.
        /// </summary>
        BadInput = 1,

        /// <summary>
        /// Internal error occurred.
        /// </summary>
        InternalError = 2,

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
