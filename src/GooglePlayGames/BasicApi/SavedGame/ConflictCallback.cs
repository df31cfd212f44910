namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    ///  Interface to receive callbacks in the event of a conflict.  Games performing automatic
    /// conflict resolution do not need to implement this delegate as it will not be called.
    /// The <code>resolver</code> must used to indicate which of the savedgame metadata items
    /// should be used to resolve the conflict at save time.  No call to the other ISavedGameClient
    /// methods should be called on the given instance - doing so will generate undefined behavior.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);
}
