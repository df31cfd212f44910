// Stand-in for the BestHTTP library: small working replacement written from its callers in src/,
// handing on to System.Net.Http. The form is sent as application/x-www-form-urlencoded.
using System.Collections.Generic;
using System.Net.Http;

namespace BestHTTP.Forms
{
    public class HTTPUrlEncodedForm
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        internal HttpContent ToContent()
        {
            return new FormUrlEncodedContent(_fields);
        }
    }
}
