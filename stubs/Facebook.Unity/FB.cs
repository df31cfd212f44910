// Stand-in for the Facebook SDK for Unity (Facebook.Unity), the sign-in service: plain stand-in
// written from its callers in src/. Never logged in unless a test's own call signs in (FB.signedInToken);
// Init calls its callback; every request (login, app request, canvas pay, graph API) answers at once
// with a cancelled result carrying an error.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        string RawResult { get; }
    }

    public enum HttpMethod
    {
        GET, POST, DELETE
    }

    public class AccessToken
    {
        public string TokenString { get; private set; }
        public static AccessToken CurrentAccessToken { get { return FB.signedInToken == null ? null : new AccessToken { TokenString = FB.signedInToken }; } }
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IPayResult : IResult
    {
    }

    internal sealed class CancelledResult : ILoginResult, IAppRequestResult, IPayResult, IGraphResult
    {
        public AccessToken AccessToken { get { return null; } }
        public string RawResult { get { return null; } }
        public string Error { get { return "Cancelled: Facebook is not available."; } }
        public bool Cancelled { get { return true; } }
    }

    public static class FB
    {
        /// <summary>Set by a test's own call: the session's token (null: not logged in).</summary>
        public static string signedInToken;

        public static bool IsLoggedIn { get { return signedInToken != null; } }

        public static void Init(InitDelegate onInitComplete = null)
        {
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Answer(callback);
        }

        public static void AppRequest(
            string message,
            IEnumerable<string> to = null,
            IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null,
            int? maxRecipients = null,
            string data = "",
            string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Answer(callback);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            Answer(callback);
        }

        private static void Answer<T>(FacebookDelegate<T> callback) where T : IResult
        {
            if (callback != null)
                callback((T)(IResult)new CancelledResult());
        }

        public static class Canvas
        {
            public static void Pay(
                string product,
                string action = "purchaseitem",
                int quantity = 1,
                int? quantityMin = null,
                int? quantityMax = null,
                string requestId = null,
                string pricepointId = null,
                string testCurrency = null,
                FacebookDelegate<IPayResult> callback = null)
            {
                Answer(callback);
            }
        }
    }
}
