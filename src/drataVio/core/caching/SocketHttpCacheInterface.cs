/*
 * Caching contract for socket HTTP responses. Entries are looked up and stored through objects
 * that provide an identifier string, and a pre-serialized response may be passed along when
 * storing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

namespace drataVio.core.caching {
	public interface SocketHttpCacheInterface {
		SocketHttpCacheEntity TryGetCacheEntity(SocketHttpCacheable cacheable);
		void Store(SocketHttpCacheable cacheable, SocketConnection.HttpSocketResponse response, string serializedResponse = null);
	}

	
	public interface SocketHttpCacheable {
		string GetIdentifier();
	}
}
