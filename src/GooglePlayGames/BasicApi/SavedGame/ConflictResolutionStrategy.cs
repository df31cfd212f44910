namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// The strategy to employ if save has a conflict and must resolve automatically.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        /// <summary>
        /// When resolving the conflict, if one of the metadata objects represents a saved game that
        /// has more playtime, use that one.
        /// </summary>
        UseLongestPlaytime,

        /// <summary>
        /// When resolving the conflict, prefer the metadata and byte[] data of the smaller content
        /// (the object stored in the local cache by open).
        /// </summary>
        UseOriginal,

        /// <summary>
        /// When resolving the conflict, prefer the metadata and byte[] data of the larger content
        /// that currently exists on the server (the object stored in the local cache by open).
        /// </summary>
        UseUnmerged
    }
}
