// Stand-in for Unity's Social API with Game Center (the sign-in service on iOS): the local user is
// never authenticated; reports and the identity verification answer with failure.
using System;

namespace UnityEngine
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string id { get; }
	}

	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
			public string id { get { return "0"; } }
		}

		public static ILocalUser localUser { get; } = new LocalUser();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	/// <summary>The identity verification of the native Game Center plugin: answers with an error.</summary>
	public static class GameCenterPlatform
	{
		public delegate void IdentityVerificationDelegate(string publicKeyUrl, string signatureBase64, string saltBase64, ulong timestamp, string error);

		public static void GenerateIdentityVerificationSignature(IdentityVerificationDelegate callback) { callback(null, null, null, 0, "Game Center is not available."); }
	}
}
