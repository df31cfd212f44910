namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Initialization status.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// Initialization succeeded.
        /// </summary>
        Success = 0,

        /// <summary>
        /// Play Store is out-of-date and must be updated. Ask user to update or call
        /// <c>IConnectionController.Dispose()</c>.
        /// </summary>
        VersionUpdateRequired = 1,

        /// <summary>
        /// Initialization failed due to internal error.
        /// </summary>
        InternalError = 2
    }
}
