namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Status codes indicating the result of various operations on the GooglePlayGames platform.
    /// </summary>
    public enum ResponseStatus
    {
        /// <summary>
        /// Request succeeded.
        /// </summary>
        Success = 1,

        /// <summary>
        /// Request succeeded, but some results used fallback defaults
        /// due to timeout or lack of connectivity.
        /// </summary>
        SuccessWithStale = 2,

        /// <summary>
        /// App is not licensed to the user.
        /// </summary>
        LicenseCheckFailed = -1,

        /// <summary>
        /// Internal error.
        /// </summary>
        InternalError = -2,

        /// <summary>
        /// Operation was not authorized.
        /// </summary>
        NotAuthorized = -3,

        /// <summary>
        /// Native activity did not return OK, for example when the native
        /// popup flow does not complete due to an AppCompat theme not set.
        /// </summary>
        VersionUpdateRequired = -4,

        /// <summary>
        /// The operation timed out.
        /// </summary>
        Timeout = -5
    }

    /// <summary>
    /// A list of status codes returned by the various native (Java) UI methods.
    /// </summary>
    public enum UIStatus
    {
        /// <summary>
        /// The UI operation completed.
        /// </summary>
        Valid = 1,

        /// <summary>
        /// Native activity did not return OK, for example when the native
        /// popup flow does not complete due to an AppCompat theme not set.
        /// </summary>
        InternalError = -2,

        /// <summary>
        /// Operation was not authorized, for example, the call to PlayerShowConsentDialog
        /// requires a constant call to PlayerConsentDialog.
        /// </summary>
        NotAuthorized = -3,

        /// <summary>
        /// The Play Store needs an update in order to show popups properly, returned
        /// when the activity returns RESULT_CANCELLED unexpectedly.
        /// </summary>
        VersionUpdateRequired = -4,

        /// <summary>
        /// The action timed out.
        /// </summary>
        Timeout = -5,

        /// <summary>
        /// User closed the UI.
        /// </summary>
        UserClosedUI = -6,

        /// <summary>
        /// A second call to a UI operation was made before the first one completed.
        /// </summary>
        UiBusy = -12,

        /// <summary>
        /// The user left the room unexpectedly, for example during network partition.
        /// </summary>
        LeftRoom = -18,
    }
}
