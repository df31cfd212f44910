namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Instrument used to provide a metadata object in order to permit the GPG implementation to
    /// resolve the conflict directly.
    /// </summary>
    public interface IConflictResolver
    {
        /// <summary>
        /// Chooses metadata, which is used to resolve the conflict.  If a byte[] array is to be
        /// provided to the open family of methods, it must correspond to the ISavedGameMetadata[]
        /// object chosen by this method.
        /// </summary>
        /// <param name="chosenMetadata">The metadata chosen as the selected version.</param>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }
}
