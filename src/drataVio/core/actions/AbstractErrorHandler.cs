using System.Runtime.Serialization;
using System.Collections.Generic;
using drataVio.core.caching;

namespace drataVio.core.actions{
    /// <summary>
    /// Abstract error handler that implements <see cref="SocketHttpCacheable"/>. This is a convenience implmenetation 
    /// to stop any action using this to call its own success callback and not do any additional caching or other 
    /// scellanios.
    /// </summary>
    public abstract class AbstractErrorHandler<T>:SocketHttpCacheable, RequestAction<T> where T : Result {
        /// <summary>
        /// The three error callbacks are the only members subclasses supply. All request-building
        /// members below throw, so a handler must never be sent as a request itself.
        /// </summary>
        public abstract void OnHttpError(SocketConnection.HttpSocketResponse response);
        public abstract void OnJsonError(System.Exception exception);
        public abstract void OnError(Response<T> response);
        
        public SerializationBinder GetBinder() {
            throw new System.NotSupportedException();
        }

        public string GetName() {
            throw new System.NotSupportedException();
        }

        public Dictionary<string, string> GetFields() {
            throw new System.NotSupportedException();
        }

        public Dictionary<string, string> GetHeaders() {
            throw new System.NotSupportedException();
        }

        public HttpMethod GetHttpMethod() {
            throw new System.NotSupportedException();
        }

        public void OnSuccess(Response<T> response) {
            throw new System.NotSupportedException();
        }

        public void AddField(string fieldName, string value) {
            throw new System.NotSupportedException();
        }

        public void AddField(string fieldName, int value) {
            throw new System.NotSupportedException();
        }
        public void AddField(string fieldName, bool value) {
            throw new System.NotSupportedException();
        }

        public void AddHeader(string headerName, string value)
        {
            throw new System.NotSupportedException();
        }

        public string GetIdentifier() {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// The only interface member that is a harmless no-op, so completion can always be
        /// signalled.
        /// </summary>
        public void OnComplete() {
            // Nothing to do here.
        }
    }
}
