namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Interface to receive callbacks during the discovery phase of connection.
    /// </summary>
    public interface IDiscoveryListener
    {
        /// <summary>
        /// When <c>IConnectionController.StartAdvertising</c> is called on one device, this method is
        /// called when another device makes a connection request using
        /// <c>IConnectionController.StartDiscovery</c>.
        /// Use <c>IConnectionController.SendConnectionRequest</c> to initiate the
        /// connection.
        /// </summary>
        /// <param name="discoveredEndpoint">Information about the device that was found.</param>
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Occurs when an endpoint that had been previously discovered via
        /// <c>OnEndpointFound(EndpointDetails discoveredEndpoint)</c> is no longer available for
        /// connections, due to signal strength, radio collision or other unforeseen events. The endpoint
        /// is identified by the supplied <c>lostEndpointId</c>. </summary>
        /// <param name="lostEndpointId">Id of the endpoint that was lost.</param>
        void OnEndpointLost(string lostEndpointId);
    }
}
