namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// The response status for the saved game selection UI.
    /// </summary>
    public enum SelectUIStatus
    {
        /// <summary>
        /// The user selected a saved game.
        /// </summary>
        SavedGameSelected = 1,

        /// <summary>
        /// The user closed the UI without selecting a game.
        /// </summary>
        UserClosedUI = 2,

        /// <summary>
        /// Internal error occurred.
        /// </summary>
        InternalError = -1,

        /// <summary>
        /// The select call timed out.
        /// </summary>
        TimeoutError = -2,

        /// <summary>
        /// The player was not authenticated.
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        /// A bad request was made.
        /// </summary>
        BadInputError = -4
    }
}
