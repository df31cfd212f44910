namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Milestone state. Possible states:<br />
    /// <br />
    /// <c>MilestoneState.NOT_STARTED</c> - This milestone is in a
    /// QuestMilestoneList that was not already created when player
    /// started the quest.<br />
    /// <c>MilestoneState.NOT_COMPLETED</c> - This milestone has
    /// not been completed yet.<br />
    /// <c>MilestoneState.COMPLETED_NOT_CLAIMED</c> - This milestone has
    /// been completed, but the player has not been awarded the
    /// associated points.<br />
    /// <c>MilestoneState.CLAIMED</c> - The player was awarded the
    /// completion reward for this milestone.
    /// </summary>
    public enum MilestoneState
    {
        /// <summary>
        /// Not started.
        /// </summary>
        NotStarted = 1,

        /// <summary>
        /// Not completed.
        /// </summary>
        NotCompleted = 2,

        /// <summary>
        /// Completed, but not claimed.
        /// </summary>
        CompletedNotClaimed = 3,

        /// <summary>
        /// Claimed.
        /// </summary>
        Claimed = 4,
    }

    /// <summary>
    /// Interface for quest milestones.
    /// </summary>
    public interface IQuestMilestone
    {
        /// <summary>
        /// Gets the uinque milestone ID. The milestone ID can be used to look up
        /// specific milestones across multiple quests and can safely be cached.
        /// </summary>
        /// <returns>Unique milestone identifier.</returns>
        string Id { get; }

        /// <summary>
        /// Gets the event ID associated with completion of this milestone.
        /// </summary>
        /// <returns>Event ID.</returns>
        string EventId { get; }

        /// <summary>
        /// Gets the quest ID associated with completion of this milestone.
        /// </summary>
        /// <returns>Quest ID.</returns>
        string QuestId { get; }

        /// <summary>
        /// Gets the number of completions this player has recorded.
        /// </summary>
        /// <returns>Current count.</returns>
        ulong CurrentCount { get; }

        /// <summary>
        /// Gets the total number of completions the player must complete to
        /// finish this milestone.
        /// </summary>
        /// <returns>Target count.</returns>
        ulong TargetCount { get; }

        /// <summary>
        /// Gets get opaque completion data to use for rewarding a milestone
        /// completion. May be <c>null</c>.
        /// </summary>
        /// <returns>Completion reward data.</returns>
        byte[] CompletionRewardData { get; }

        /// <summary>
        /// Gets the state of this milestone.
        /// </summary>
        /// <returns>Milestone state.</returns>
        MilestoneState State { get; }
    }
}
