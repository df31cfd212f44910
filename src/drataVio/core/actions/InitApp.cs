/*
 * Builds the startup request in one of two forms. The device form sends identifiers from
 * App.instance.deviceIdentifier. The access-token form sends the given token, a fixed device name
 * and an empty push token. Both forms also send platform, language, version, the socket ID and the
 * highest known global and group chat message IDs.
 */
using UnityEngine;
using drataVio.models;
using drataVio.models.chat;
using scene.ui;
using scene;

namespace drataVio.core.actions {
	public sealed class InitApp : AbstractUpdate <InitApp.Result> {

		public InitApp (string socketID) : base("initApp") {

			DeviceIdentifier deviceIdentifier = App.instance.deviceIdentifier;

			AddField("udid", deviceIdentifier.GetUdid());
			AddField("udidType", deviceIdentifier.GetUdidType());
			// The integer value of Unity's RuntimePlatform enum.
			AddField("platform", (int)UnityEngine.Application.platform);
			AddField("deviceName", SystemInfo.deviceName);
			AddField("deviceModel", SystemInfo.deviceModel);
			AddField("token", deviceIdentifier.GetToken());
			AddField("lang", App.Locale.TwoLetterISOLanguageName);
			AddField("v", App.APP_VERSION);
			AddField("socketID", socketID);

			// These let the server tell which chat messages the client already has.
			AddField("globalMessageID", Chat.GetMaxMessageID("global"));
			AddField("groupMessageID", Chat.GetMaxMessageID("group"));
		}
		
		/// <summary>
		/// This form sends no udid fields.
		/// </summary>
		public InitApp (string socketID, string accessToken) : base("initApp") {

			AddField("accessToken", accessToken);
			AddField("platform", (int)UnityEngine.Application.platform);
			AddField("deviceName", "FacebookCanvas");
			AddField("deviceModel", SystemInfo.deviceModel);
			AddField("token", string.Empty);
			AddField("lang", App.Locale.TwoLetterISOLanguageName);
			AddField("v", App.APP_VERSION);
			AddField("socketID", socketID);

			AddField("globalMessageID", Chat.GetMaxMessageID("global"));
			AddField("groupMessageID", Chat.GetMaxMessageID("group"));
		}

		protected override void OnSuccess (Result result) {

			// The returned token is passed back to the device identifier, which decides whether to
			// keep it.
			App.instance.deviceIdentifier.MaybeUpdate(result.token);


			if (result.hasActivePin) {
				// The "enterPin" overlay is not shown here; the handler shows it when
				// UiController.InitializedEvent fires.
				UiController.InitializedEvent += () => {
					UiController.overlay.ShowFullscreen("enterPin");
				};
			}
		}

		public sealed class Result : DefaultResult {
			public bool hasActivePin;
			
			public string token;
		}
	}
}
