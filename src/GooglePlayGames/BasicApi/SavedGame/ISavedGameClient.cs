namespace GooglePlayGames.BasicApi.SavedGame
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Saved game client.  Interface for opening, reading, deleting, and updating saved game
    /// data.
    /// </summary>
    /// <remarks>
    /// IMPORTANT: All calls that take or return saved game metadata will result in an
    /// exception being thrown if the file has not been opened.
    /// </remarks>
    public interface ISavedGameClient
    {
        /// <summary>
        /// Opens the saved game <code>filename</code> for reading and writing with automatic
        /// conflict resolution.  If the savedgame does not exist, it will be created.
        /// Saved games must be opened before they are read or updated.
        /// </summary>
        /// <remarks>
        /// NOTE: all data returned by this method is considered owned by the caller - changes
        /// to the data must be explicitly requested by the caller by calling the update method.
        /// </remarks>
        /// <param name="filename">The desired name of the saved game.  This should consist
        /// of human readable characters, digits and underscores only.  File paths are not
        /// allowed.</param>
        /// <param name="source">Which data source to use when accessing the saved game.</param>
        /// <param name="resolutionStrategy">The conflict resolution strategy when both a
        /// server snapshot and a conflicting local snapshot are present.  </param>
        /// <param name="callback">The callback to invoke when open
        /// has completed.  The method's first parameter indicates
        /// if the open request succeeded or not.  If the operation succeeded,
        /// the second parameter contains metadata about the opened
        /// game.  If the operation failed the savedgame object is not valid and should
        /// not be used for further calls.</param>
        void OpenWithAutomaticConflictResolution(string filename,
                DataSource source,
                ConflictResolutionStrategy resolutionStrategy,
                Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Opens the saved game <code>filename</code> for reading and writing with manual
        /// conflict resolution.  If the savedgame does not exist, it will be created.  Saved
        /// games must be opened before they are read or updated.
        /// </summary>
        /// <param name="filename">The desired name of the saved game.  This should consist
        /// of human readable characters, digits and underscores only.  File paths are
        /// not allowed.</param>
        /// <param name="source">Which data source to use when accessing the saved game.</param>
        /// <param name="prefetchDataOnConflict">If true, the saved game metadata and byte[] data
        /// will be fetched before the conflict callback is invoked.</param>
        /// <param name="conflictCallback">The callback to invoke when an unresolved
        /// conflict is detected.  The <code>resolver</code> must be used to indicate which
        /// version of the metadata should be used to resolve the conflict.</param>
        /// <param name="completedCallback">The callback to invoke when open
        /// has completed.  The method's first parameter indicates
        /// if the open request succeeded or not.  If the operation succeeded,
        /// the second parameter contains metadata about the opened
        /// game.  If the operation failed the savedgame object is not valid and should
        /// not be used for further calls.</param>
        void OpenWithManualConflictResolution(
            string filename,
            DataSource source,
            bool prefetchDataOnConflict,
            ConflictCallback conflictCallback,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        /// <summary>
        /// Reads the byte[] data associated with the opened saved game game.
        /// </summary>
        /// <remarks>
        /// If read in conjunction with opening a saved game, the byte[] that is read is
        /// guaranteed to correspond to the snapshot that was resolved.
        ///
        /// For most use cases, it is safe to take the byte[] data and
        /// pass it to Open with manual conflict resolution and the
        /// prefetchDataOnConflict set to true (and providing a valid
        /// conflict resolution callback).
        ///</remarks>
        /// <param name="metadata">Metadata about the saved game that needs to be read.
        /// If there is a pending update that is not resolved by the server
        /// (e.g. this method is called multiple times before an update is successfully
        /// saved), the result of the read will be the data blob
        /// that was passed to the last successful call to Commit for the provided metadata.
        /// If there are no calls to Commit made before this call to ReadBinaryData,
        /// the result of the operation will correspond to the metadata object.</param>
        /// <param name="completedCallback">The callback method to receive the results
        /// of the read operation.</param>
        void ReadBinaryData(ISavedGameMetadata metadata,
                Action<SavedGameRequestStatus, byte[]> completedCallback);

        /// <summary>
        /// Shows the select UI. This will prompt the user with an interface that allows them
        /// to select an existing save game. Optionally, if showCreateSaveUI and/or showDeleteSaveUI are true,
        /// the interface will have options to create a new save game and to delete an existing save game.
        /// </summary>
        /// <param name="uiTitle">Title for the native selection UI.</param>
        /// <param name="maxDisplayedSavedGames">Max number of entries to retrieve from the server.</param>
        /// <param name="showCreateSaveUI">Show create save UI.</param>
        /// <param name="showDeleteSaveUI">Show delete save UI.</param>
        /// <param name="callback">Will be invoked when the UI closes. The first argument will indicate
        /// whether the user selected a saved game, DID NOT select a game, or an error happened. If the user selected
        /// a game, the SavedGameMetadata of that game will be the second argument.</param>
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames,
                bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Commits the given changes on the opened saved game.  Attempting to pass a metadata
        /// object that was not obtained via a successful open or select call will result in an
        /// exception.
        /// </summary>
        /// <remarks>
        /// The saved game must be opened for writing before calling this method.
        /// This method will result in an exception if an attempt is made to commit changes on a
        /// saved game object that is no longer valid (e.g. the game was not opened.)
        /// </remarks>
        /// <param name="metadata">Metadata belonging to an opened saved game.</param>
        /// <param name="updateForMetadata">Updated data that should be associated with the opened
        /// saved game.</param>
        /// <param name="updatedBinaryData">Updated binary data to be associated with the
        /// opened saved game.</param>
        /// <param name="callback">The callback to receive the results of the update operation.  It
        /// receives two parameters: the status of the update and the metadata that represents the
        /// final state of the saved game.</param>
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Fetches all of the saved games for a given user.
        /// </summary>
        /// <param name="source">Which data source to use when accessing the saved games.</param>
        /// <param name="callback">Callback that is triggered when the save games are returned from the server.</param>
        void FetchAllSavedGames(DataSource source,
            Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);

        /// <summary>
        /// Deletes the specified saved game. Note that it is considered an error to delete a SavedGame
        /// that is currently open.
        /// </summary>
        /// <param name="metadata">Metadata identifying the saved game.</param>
        void Delete(ISavedGameMetadata metadata);
    }
}
