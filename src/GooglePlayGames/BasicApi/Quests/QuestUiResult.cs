namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Result from selecting a quest from display of various quests.
    /// </summary>
    public enum QuestUiResult
    {
        /// <summary>
        /// User selected a quest and
        /// the game should request the user to accept the quest.
        /// </summary>
        UserRequestsQuestAcceptance = 0,

        /// <summary>
        /// User selected a quest and
        /// the game should request the user to claim the milestone.
        /// </summary>
        UserRequestsMilestoneClaiming = 1,

        /// <summary> 
        /// Bad input was provided.
        /// </summary>
        BadInput = 2,

        /// <summary>
        /// Internal error occurred.
        /// </summary>
        InternalError = 3,

        /// <summary>
        /// User canceled.
        /// </summary>
        UserCanceled = 4,

        /// <summary>
        /// The operation was not authorized.
        /// </summary>
        NotAuthorized = 5,

        /// <summary>
        /// Native actibity did not return OK, for example when the native
        /// popup flow does not complete due to an AppCompat theme not set.
        /// </summary>
        VersionUpdateRequired = 6,

        /// <summary>
        /// The operation timed out.
        /// </summary>
        Timeout = 7,

        /// <summary>
        /// A second call to the an operation that uses the UI was made before the first one completed.
        /// </summary>
        UiBusy = 8,
    }
}
