// Stand-in for the Google Play Games plugin's PlayGamesPlatform (the sign-in service): never
// signed in; achievement reports answer false.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public bool IsAuthenticated() { return false; }
        public string GetUserId() { return "0"; }
        public string GetIdToken() { return null; }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
    }
}
