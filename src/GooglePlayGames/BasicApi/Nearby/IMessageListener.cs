namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Interface to receive callbacks regarding messages received once
    /// connection is established.
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>
        /// Occurs when a message has been received from a remote endpoint that has
        /// already been connected.
        /// </summary>
        /// <param name="remoteEndpointId">Id of the remote endpoint that sent the message.
        /// </param>
        /// <param name="data">Message that was sent to this device by a remote
        /// endpoint.</param>
        /// <param name="isReliableMessage">Indicates if the message should be delivered.
        /// </param>
        void OnMessageReceived(
            string remoteEndpointId, byte[] data, bool isReliableMessage);

        /// <summary>
        /// Occurs when a remote endpoint, which was already connected to this device,
        /// has become disconnected or has moved out of range.
        /// </summary>
        /// <param name="remoteEndpointId">Id of the remote endpoint that became disconnected.
        /// </param>
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
