namespace GooglePlayGames.BasicApi.SavedGame
{
    using System;

    /// <summary>
    /// Saved game metadata.  Provides descriptive information about the saved game.
    /// </summary>
    public interface ISavedGameMetadata
    {
        /// <summary>
        /// Indicates whether or not the saved game is already open.
        /// </summary>
        /// <return>Whether or not the snapshot has been opened.</return>
        bool IsOpen { get; }

        /// <summary>
        /// The file name of this saved game.
        /// </summary>
        /// <returns>The filename.</returns>
        string Filename { get; }

        /// <summary>
        /// The description of this saved game.
        /// </summary>
        /// <returns>The description.</returns>
        string Description { get; }

        /// <summary>
        /// The URL to the cover image for this saved game.
        /// </summary>
        /// <returns>The cover image URL.</returns>
        string CoverImageURL { get; }

        /// <summary>
        /// The amount of time the player has invested in this saved game.
        /// </summary>
        /// <returns>The total time played.</returns>
        TimeSpan TotalTimePlayed { get; }

        /// <summary>
        /// Gets the last modified timestamp. Modified timestamps are based on when the saved
        /// game is updated, not when the metadata is updated. Metadata updates do not affect
        /// this timestamp.
        /// </summary>
        /// <returns>The last modified timestamp.</returns>
        DateTime LastModifiedTimestamp { get; }
    }
}
