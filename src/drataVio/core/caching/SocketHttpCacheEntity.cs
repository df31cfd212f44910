namespace drataVio.core.caching {
	/// <summary>What SocketHttpCacheInterface.Store keeps for a cacheable request.</summary>
	public class SocketHttpCacheEntity {
		public SocketConnection.HttpSocketResponse response;
		public string serializedResponse;
	}
}
