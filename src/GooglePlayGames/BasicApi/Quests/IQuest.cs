namespace GooglePlayGames.BasicApi.Quests
{
    using System;

    /// <summary>
    /// Interface for quests.
    /// </summary>
    public interface IQuest
    {
        /// <summary>
        /// Gets the unique quest identifier.
        /// </summary>
        /// <returns>Unique quest identifier.</returns>
        string Id { get; }

        /// <summary>
        /// Gets the quest name.
        /// </summary>
        /// <returns>Quest name.</returns>
        string Name { get; }

        /// <summary>
        /// Gets the quest description.
        /// </summary>
        /// <returns>Quest description.</returns>
        string Description { get; }

        /// <summary>
        /// Gets a link to the quest banner image.
        /// </summary>
        /// <returns>Banner image URL.</returns>
        string BannerUrl { get; }

        /// <summary>
        /// Gets a link to the quest icon image.
        /// </summary>
        /// <returns>Icon image URL.</returns>
        string IconUrl { get; }

        /// <summary>
        /// Gets the time the quest will start being available.
        /// </summary>
        /// <returns>Start time.</returns>
        DateTime StartTime { get; }

        /// <summary>
        /// Gets the time at which the quest will no longer be available for completion.
        /// </summary>
        /// <returns>Expiration date-time.</returns>
        DateTime ExpirationTime { get; }

        /// <summary>
        /// Gets the time at which the current player accepted this quest.
        /// </summary>
        /// <returns>The time the player accepted this quest, or null if
        /// player has not yet accepted this quest.</returns>
        DateTime? AcceptedTime { get; }

        /// <summary>
        /// Gets the milestone associated with the last completion of this quest.
        /// </summary>
        /// <returns>Quest milestone.</returns>
        IQuestMilestone Milestone { get; }

        /// <summary>
        /// Gets the current state of the quest.
        /// </summary>
        /// <returns>Quest state.</returns>
        QuestState State { get; }
    }
}
