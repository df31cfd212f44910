// Stand-in for the UTNotifications push service: plain stand-in written from its caller
// src/drataVio/App.cs. Initialize succeeds; no registration id is ever sent, so
// OnSendRegistrationId is never raised.
namespace UTNotifications
{
    public delegate void OnSendRegistrationIdHandler(string providerName, string registrationId);

    public class Manager
    {
        private static readonly Manager TheManager = new Manager();

        public static Manager Instance { get { return TheManager; } }

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            return true;
        }

#pragma warning disable CS0067 // never raised: the stand-in has no push provider
        public event OnSendRegistrationIdHandler OnSendRegistrationId;
#pragma warning restore CS0067
    }
}
