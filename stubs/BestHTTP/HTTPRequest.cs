// Stand-in for the BestHTTP library: small working replacement written from its callers in src/,
// handing on to System.Net.Http. The request runs on a worker thread; its callback is posted to the
// SynchronizationContext of the thread that sent it (the engine's frame loop), because the callers
// start coroutines and fire model events from it.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Forms;

namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }

    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Finished,
        Error,
        TimedOut,
        ConnectionTimedOut
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        private readonly int _statusCode;

        internal HTTPResponse(int statusCode, string dataAsText)
        {
            _statusCode = statusCode;
            DataAsText = dataAsText;
        }

        /// <summary>True for a 2xx status.</summary>
        public bool IsSuccess { get { return _statusCode >= 200 && _statusCode < 300; } }

        public string DataAsText { get; private set; }
    }

    public class HTTPRequest
    {
        private readonly Uri _uri;
        private readonly HTTPMethods _method;
        private readonly OnRequestFinishedDelegate _callback;
        private HTTPUrlEncodedForm _form;

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            _uri = uri;
            _method = methodType;
            _callback = callback;
            State = HTTPRequestStates.Initial;
            ConnectTimeout = TimeSpan.FromSeconds(20);
            Timeout = TimeSpan.FromSeconds(60);
        }

        public HTTPRequestStates State { get; private set; }

        public TimeSpan ConnectTimeout { get; set; }

        public TimeSpan Timeout { get; set; }

        public void SetForm(HTTPUrlEncodedForm form)
        {
            _form = form;
        }

        /// <summary>Starts the request; the callback is posted to the caller's SynchronizationContext (the engine's frame loop).</summary>
        public void Send()
        {
            State = HTTPRequestStates.Processing;
            var caller = SynchronizationContext.Current;
            Task.Run(() => Run(caller));
        }

        private async Task Run(SynchronizationContext caller)
        {
            HTTPResponse response = null;
            HTTPRequestStates state;
            using (var handler = new SocketsHttpHandler { ConnectTimeout = ConnectTimeout })
            using (var client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan })
            using (var timeout = new CancellationTokenSource(Timeout))
            {
                try
                {
                    var message = new HttpRequestMessage(_method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, _uri);
                    if (_form != null)
                        message.Content = _form.ToContent();
                    using (var reply = await client.SendAsync(message, timeout.Token))
                    {
                        string text = await reply.Content.ReadAsStringAsync(timeout.Token);
                        response = new HTTPResponse((int)reply.StatusCode, text);
                    }
                    state = HTTPRequestStates.Finished;
                }
                catch (OperationCanceledException) when (timeout.IsCancellationRequested)
                {
                    state = HTTPRequestStates.TimedOut;
                }
                catch (Exception ex) when (IsConnectTimeout(ex))
                {
                    state = HTTPRequestStates.ConnectionTimedOut;
                }
                catch (Exception)
                {
                    state = HTTPRequestStates.Error;
                }
            }
            SendOrPostCallback finish = _ =>
            {
                State = state;
                if (_callback != null)
                    _callback(this, response);
            };
            // When the sending thread has no SynchronizationContext, this stub runs the callback
            // on the worker thread, while BestHTTP delivers callbacks on the engine's main thread.
            if (caller != null) caller.Post(finish, null); else finish(null);
        }

        private static bool IsConnectTimeout(Exception ex)
        {
            for (var e = ex; e != null; e = e.InnerException)
                if (e is TimeoutException)
                    return true;
            return ex is OperationCanceledException;
        }
    }
}
