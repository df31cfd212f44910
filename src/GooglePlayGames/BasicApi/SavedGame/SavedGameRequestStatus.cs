namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Saved game request status.
    /// Indicates the status of open, commit, read, and write calls on saved games.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        /// <summary>
        /// The request was a success.
        /// </summary>
        Success = 1,

        /// <summary>
        /// The timeout.  Most likely as a result of a failed to connect to the server.
        /// Attempting the call again should succeed unless the user is not properly
        /// authenticated or is not currently online.
        /// </summary>
        TimeoutError = -1,

        /// <summary>
        /// Internal error.  Indicates that some unspecified error occurred.
        /// </summary>
        InternalError = -2,

        /// <summary>
        /// The client was not properly authenticated.
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        /// A bad filename was supplied
        /// </summary>
        BadInputError = -4
    }
}
