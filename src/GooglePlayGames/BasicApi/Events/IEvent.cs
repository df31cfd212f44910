namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Visibility of an event.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Hidden event.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// Revealed event.
        /// </summary>
        Revealed = 2
    }

    /// <summary>
    /// Representation of an event.
    /// </summary>
    public interface IEvent
    {
        /// <summary>
        /// Gets id of the event.
        /// </summary>
        /// <returns>The unique ID for this event. This is the batch id
        /// if the event instance is part of the event in a batch.</returns>
        string Id { get; }

        /// <summary>
        /// Gets the name of the event.
        /// </summary>
        /// <returns>The human readable name for this event.</returns>
        string Name { get; }

        /// <summary>
        /// Gets the description of the event.
        /// </summary>
        /// <returns>The human readable description for this event.</returns>
        string Description { get; }

        /// <summary>
        /// Gets url of this event's image.
        /// </summary>
        /// <returns>A URL to the event image.</returns>
        string ImageUrl { get; }

        /// <summary>
        /// Gets the current count of this event.
        /// </summary>
        /// <returns>The current count associated with this event.</returns>
        ulong CurrentCount { get; }

        /// <summary>
        /// Gets visibility of this event.
        /// </summary>
        /// <returns>The visibility of this event.</returns>
        EventVisibility Visibility { get; }
    }
}
