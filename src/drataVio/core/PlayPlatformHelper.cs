/*
 * Picks the device's game service from the runtime platform and links it to the user's account.
 * LinkAccount sends the platform player's proof to the server through an AddCredentials action.
 * The achievements in the server's reply are then reported back to the platform one by one through
 * ReportProgress. GetPlayPlatform gives null on any other platform, so a caller has to check for
 * null before using it.
 */
using System.Collections.Generic;
using drataVio.core.actions;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

namespace drataVio.core {

	/// <summary>
	/// The platform's game service (Google Play on Android, Game Center on iOS) that an account can
	/// be linked to; other platforms have none.
	/// </summary>
	public static class PlayPlatformHelper {

		/// <summary>An achievement the server unlocked, to report to the platform.</summary>
		public class PlayPlatformAchievement {
			public string id;
			public double progress;
		}

		public abstract class PlayPlatform {
			public abstract bool IsConnected();

			/// <summary>Adds the signed-in platform player to the user's credentials.</summary>
			public abstract void LinkAccount();

			protected abstract void ReportProgress(PlayPlatformAchievement achievement);

			protected void ReportAchievements(List<PlayPlatformAchievement> achievements) {
				// A reply without an achievements list reports nothing.
				if (achievements != null)
					achievements.ForEach(ReportProgress);
			}
		}

		sealed class GooglePlay : PlayPlatform {
			public override bool IsConnected() {
				return PlayGamesPlatform.Instance.IsAuthenticated();
			}

			public override void LinkAccount() {
				var platform = PlayGamesPlatform.Instance;
				// The Google Play user id and id token are the credentials sent to the server.
				new AddCredentialsGooglePlay(platform.GetUserId(), platform.GetIdToken()).Run(result => ReportAchievements(result.achievements));
			}

			protected override void ReportProgress(PlayPlatformAchievement achievement) {
				// Each achievement goes to Play Games by its id with its progress, with no
				// callback.
				PlayGamesPlatform.Instance.ReportProgress(achievement.id, achievement.progress, null);
			}
		}

		sealed class GameCenter : PlayPlatform {
			public override bool IsConnected() {
				return Social.localUser.authenticated;
			}

			public override void LinkAccount() {
				// Game Center hands over its identity signature in a callback. On a non-empty
				// error it only logs a warning, and no credentials are sent.
				GameCenterPlatform.GenerateIdentityVerificationSignature((publicKeyUrl, signature, salt, timestamp, error) => {
					if (!string.IsNullOrEmpty(error)) {
						Debug.LogWarning("game center: " + error);
						return;
					}
					// The local player's id, the key url, the signature and the salt are sent,
					// with the timestamp turned into text.
					new AddCredentialsGameCenter(Social.localUser.id, publicKeyUrl, signature, salt, timestamp.ToString())
						.Run(result => ReportAchievements(result.achievements));
				});
			}

			protected override void ReportProgress(PlayPlatformAchievement achievement) {
				Social.ReportProgress(achievement.id, achievement.progress, null);
			}
		}

		public static PlayPlatform GetPlayPlatform() {
			switch (Application.platform) {
				case RuntimePlatform.Android:
					return new GooglePlay();
				case RuntimePlatform.IPhonePlayer:
					return new GameCenter();
			}
			// Any platform other than Android or iPhone gets no play platform.
			return null;
		}
	}
}
