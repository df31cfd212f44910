using System;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using RSG;
using UnityEngine;

namespace drataVio.core {

	/// <summary>
	/// The Facebook sign-in, held by the App object of the scene. A login the service refuses
	/// (cancelled, failed) gives a null token; a currency it can't give rejects the promise.
	/// </summary>
	public class FacebookController : MonoBehaviour {

		static readonly string[] PERMISSIONS = { "public_profile", "email", "user_friends" };

		public class Currency {
			public string user_currency;
		}

		void Awake() {
			FB.Init();
		}

		/// <summary>Logs in first when there is no session.</summary>
		public IPromise<string> GetAccessToken() {
			var promise = new Promise<string>();
			if (FB.IsLoggedIn) {
				promise.Resolve(AccessToken.CurrentAccessToken.TokenString);
				return promise;
			}
			FB.LogInWithReadPermissions(PERMISSIONS, result => {
				promise.Resolve(result.Cancelled || !string.IsNullOrEmpty(result.Error) ? null : result.AccessToken.TokenString);
			});
			return promise;
		}

		public IPromise<Currency> GetCurrency() {
			var promise = new Promise<Currency>();
			FB.API("/me?fields=currency", Facebook.Unity.HttpMethod.GET, result => {
				if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
					promise.Reject(new Exception(result.Error));
				else
					promise.Resolve(JObject.Parse(result.RawResult)["currency"].ToObject<Currency>());
			});
			return promise;
		}
	}
}
