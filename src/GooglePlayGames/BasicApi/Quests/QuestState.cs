namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Quests state. Possible states:<br />
    /// <br />
    /// <c>QuestState.Upcoming</c> - Quest has not started yet.<br />
    /// <c>QuestState.Open</c> - Quest has started, but player has not
    /// accepted yet. Means the quest is open for play.<br />
    /// <c>QuestState.Accepted</c> - Player has signed up for the quest,
    /// but the quest has not ended yet.<br />
    /// <c>QuestState.Completed</c> - The quest ended and was successfully
    /// completed by player.<br />
    /// <c>QuestState.Expired</c> - The quest ended but player has not
    /// completed the quest.<br />
    /// <c>QuestState.Failed</c> - The quest ended and the player was in a
    /// state where progress tracking was not active. An example of this
    /// is where a player accepts a quest, signs out, makes completing
    /// progress on the quest, and then signs back in after the quest ends.
    /// </summary>
    public enum QuestState
    {
        /// <summary>
        /// Quest has not started yet.
        /// </summary>
        Upcoming = 1,

        /// <summary>
        /// Quest has started, but player has not accepted yet.
        /// </summary>
        Open = 2,

        /// <summary>
        /// Player has signed up for the quest, but the quest has not
        /// ended yet.
        /// </summary>
        Accepted = 3,

        /// <summary>
        /// The quest ended and was successfully completed by player.
        /// </summary>
        Completed = 4,

        /// <summary>
        /// The quest ended but player has not completed the quest.
        /// </summary>
        Expired = 5,

        /// <summary>
        /// The quest ended and the player was in a
        /// state where progress tracking was not active.
        /// </summary>
        /// <remarks>An example of this
        /// is where a player accepts a quest, signs out, makes completing
        /// progress on the quest, and then signs back in after the quest ends.
        /// </remarks>
        Failed = 6
    }
}
