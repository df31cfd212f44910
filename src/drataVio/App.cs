/*
 * Persistent root object that starts the client and carries its server requests. Awake sets the
 * thread culture from a stored or detected language, starts the model, payment and chat systems,
 * and loads cached constants and localization. Start opens the socket; once it is ready, it queues
 * unread-news and battle-report prompts and starts the game from the loading scene.
 * SendSocketRequest holds requests while offline and replays them on reconnect. It parses each
 * reply first as an error envelope and then as the typed result, and reports exceptions back to
 * the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.chat;
using drataVio.models.manager;
using prefabs;
using scene;
using scene.ui;
using scene.transitions;
using UnityEngine;
using UnityEngine.CrashLog;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RSG;
using UnityEngine.Purchasing;
using UTNotifications;
using Manager = UTNotifications.Manager;
using Thread = System.Threading.Thread;
using drataVio.models.profiles;

namespace drataVio
{
	public class App : MonoBehaviour
	{

		public delegate void StartRequestDelegate();

		public static event StartRequestDelegate OnStartRequest;

		public delegate void EndRequestDelegate();

		public static event EndRequestDelegate OnEndRequest;

		public static readonly Uri BASE_URL = new Uri(Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://api.game-studio.example/"); // Production unless GAME_SERVER_URL is set
		public static readonly string UNITY_ID = "YOUR_UNITY_PROJECT_ID";

		public static readonly string APP_VERSION = "2.0.4";
		public static readonly TimeSpan REQUEST_TIMEOUT = TimeSpan.FromSeconds(30);

		/// <summary>
		/// ServerNow adds this offset to the device's UTC clock.
		/// </summary>
		private static TimeSpan serverTimeDelta = new TimeSpan(0);
		public static DateTime ServerNow {
			get {
				return DateTime.UtcNow.Add(serverTimeDelta);
			}
		}

		/// <summary>
		/// Promise timers advance only through Update, by the frame's delta time.
		/// </summary>
		public static readonly PromiseTimer promiseTimer = new PromiseTimer();


		/// <summary>
		/// Set in Awake, which also keeps the object alive across scene loads.
		/// </summary>
		public static App instance;
		public static TimerController.Timer paymentTimer;

		public LoadingScreenController loadingScreenController;
		public ErrorController errorController;

		public DeviceIdentifier deviceIdentifier;
		public FacebookController facebook;

        /// <summary>
        /// Reads the culture that SetLocale put on the current thread in Awake.
        /// </summary>
        public static CultureInfo Locale
        {
			get {
				return Thread.CurrentThread.CurrentCulture;
            }
        }

		private static string SetLanguage()
		{
			string language = GetLanguage();

			PlayerPrefs.SetString("language", language);
			return language;
		}

		private static string GetLanguage()
		{
			// Only eight system languages map to their own code; every other one falls back to
			// "en".
			switch (UnityEngine.Application.systemLanguage)
			{
				case SystemLanguage.German:
					return "de";
				case SystemLanguage.French:
					return "fr";
				case SystemLanguage.Italian:
					return "it";
				case SystemLanguage.Portuguese:
					return "pt";
				case SystemLanguage.Russian:
					return "ru";
				case SystemLanguage.Spanish:
					return "es";
				case SystemLanguage.Turkish:
					return "tr";
				case SystemLanguage.Polish:
					return "pl";
			}

			return "en";
		}

        private CultureInfo GetLocale()
        {
            // A stored language takes precedence. On first run the detected code is saved and
            // used, e.g. a German system stores "de" and yields de-DE. Any unrecognised stored
            // value gives en-US.
            string language = PlayerPrefs.GetString("language");
            if (string.IsNullOrEmpty(language))
                language = SetLanguage();

            switch (language)
            {
                case "de":
                    return CultureInfo.CreateSpecificCulture("de-DE");
                case "fr":
                    return CultureInfo.CreateSpecificCulture("fr-FR");
                case "it":
                    return CultureInfo.CreateSpecificCulture("it-IT");
                case "pl":
                    return CultureInfo.CreateSpecificCulture("pl-PL");
                case "pt":
                    return CultureInfo.CreateSpecificCulture("pt-PT");
                case "ru":
                    return CultureInfo.CreateSpecificCulture("ru-RU");
                case "es":
                    return CultureInfo.CreateSpecificCulture("es-ES");
                case "tr":
                    return CultureInfo.CreateSpecificCulture("tr-TR");
                default:
                    return CultureInfo.CreateSpecificCulture("en-US");
            }
        }

        private void SetLocale()
        {
			CultureInfo locale = GetLocale();
			Thread thread = Thread.CurrentThread;
			thread.CurrentCulture = locale;
			thread.CurrentUICulture = locale;
        }

		void Awake()
        {
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			instance = this;
			DontDestroyOnLoad(this.gameObject);
			CrashReporting.Init(UNITY_ID, APP_VERSION, SystemInfo.deviceUniqueIdentifier);

            // The culture is set before any models load, so later formatting uses it. Change
            // handlers are attached before the initial MaybeUpdate calls so those calls can reach
            // them.
            SetLocale();

			NextModelManager.Init();

			Payment.Init();

			ChangeEventSource<Constants>.Changed += OnConstantsChanged;
			ChangeEventSource<Localization>.Changed += OnLocalizationChanged;
			ChangeEventSource<All>.Changed += OnAllChanged;

			ChangeEventSource<Constants>.MaybeUpdate(Constants.TryReadFromFile());
			ChangeEventSource<Localization>.MaybeUpdate(Localization.TryReadFromFile());
			ChangeEventSource<All>.MaybeUpdate(new All());

			// create device identifier
			deviceIdentifier = DeviceIdentifier.Get();

			Chat.Init();
		}

        void Start()
        {	
			// The callback queues the news window and the unread battle feedback on
			// UiController.InitializedEvent, so they appear once the UI is ready.
			SocketConnection.Init(BASE_URL, () =>
			{
				if(Models.user != null)
				{
					Payment.Refresh();
					if(Models.user.numUnreadNews > 0)
						UiController.InitializedEvent += () => Window.Show("news");
					if(Models.user.numUnreadBattles > 0)
						UiController.InitializedEvent += () => {
							UiController.overlay.feedback.AddFeedbackMessage(
								Models.i18n.Get("feedback.battleReports.unread"),
								() => new MarkBattlesRead().Run()
							);
						};
				}

				if(SceneManager.GetActiveScene().name == "LoadingScreen")
					loadingScreenController.StartGame();
			});
        }

        void Update()
        {
            promiseTimer.Update(Time.deltaTime);
        }

        void HandlePush()
        {
            Manager.Instance.Initialize(false, 0, false);
            // Each registration ID the push manager reports is sent to the server together with
            // its provider name.
            Manager.Instance.OnSendRegistrationId += (string providerName, string registrationId) =>
            {
                new SetDevicePush(providerName, registrationId).Run();
            };
        }

        void OnApplicationPause(bool pauseStatus)
        {
        }

        /// <summary>
        /// Saves only when a previous value existed and the new version is higher, e.g. 11
        /// replacing 10; equal or lower versions are not written.
        /// </summary>
        void OnConstantsChanged(object sender, ChangedArgs<Constants> e)
        {
            // Do not write on app init
            if (e.Old != null && e.Old.version < e.Now.version)
                e.Now.SaveToFile();
        }

        void OnLocalizationChanged(object sender, ChangedArgs<Localization> e)
        {
            // Do not write on app init
            if (e.Old != null && e.Old.version < e.Now.version)
                e.Now.SaveToFile();
        }

        void OnAllChanged(object sender, ChangedArgs<All> e)
        {
        }

        private delegate void WaitForNetworkDelegate();
        private List<WaitForNetworkDelegate> _networkActionQueue = new List<WaitForNetworkDelegate>();

        /// <summary>
        /// Shows the offline notice once at the start if there is no internet. It then checks every
        /// frame until the network is reachable and the socket is connected.
        /// </summary>
        IEnumerator WaitForNetworkAndSocket()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                ShowNetworkNotReachable();
            }
            
            while (Application.internetReachability == NetworkReachability.NotReachable || !SocketConnection.IsConnected())
            {
                yield return null;
            }

            HideNetworkNotReachable();

            // The list is emptied before the actions run, so an action that finds the connection
            // down again adds itself to a new batch with its own wait.
            var actions = _networkActionQueue.ToArray();
            _networkActionQueue.Clear();
            foreach (var action in actions)
            {
				action();
            }
        }

        void AddActionToWaitForNetworkAndSocketQueue(WaitForNetworkDelegate callback) {

            _networkActionQueue.Add(callback);

            // Only the first queued action starts the coroutine; later ones join its batch instead
            // of starting further waits.
            if (_networkActionQueue.Count == 1)
            {
                StartCoroutine(WaitForNetworkAndSocket());
            }
        }

        public void SendSocketRequest<T>(RequestAction<T> action) where T : core.Result
        {            
            // The initApp request skips the connection check. Any other request made while offline
            // or disconnected triggers a reconnect and is queued to re-enter this method, where it
            // is checked again.
            if (action.GetName() != "initApp")
            {
                if (Application.internetReachability == NetworkReachability.NotReachable || !SocketConnection.IsConnected())
                {
                    SocketConnection.Reconnect();
                    AddActionToWaitForNetworkAndSocketQueue(() => {
                        SendSocketRequest(action);
                    });
                    return;
                }
            }

            try
			{
				// OnStartRequest fires only for requests that are actually sent. EndRequestEvent
				// is raised in the reply callback, or in the catch when sending throws.
				if (OnStartRequest != null)
					OnStartRequest();

				DateTime clientOut = DateTime.UtcNow;

				SocketConnection.SendHttpRequest(action, (rawJson, clientIn) =>
				{

					// Raised before parsing, so listeners see the request end even if handling
					// fails later.
					EndRequestEvent();

					ErrorResult error = null;
					try
					{
						Debug.Log("SERVER (raw): " + rawJson);

						// Every reply is first read as an error envelope. Code 0 continues and the
						// listed codes stop handling; any other nonzero code is logged and still
						// parsed as a result.
						error = core.JsonExtension.FromJson<ErrorResult>(rawJson);
						if (error.code != 0)
						{
							Debug.LogWarning("CLIENT ERROR CODE: " + error.code + " (" + error.message + ")");
							switch (error.code)
							{
								case 1: // internal server error
								case 2: // json error
									errorController.ShowInternalJson();
									return;

								case 4: // user banned
									Debug.LogError("YOU ARE BLOCKED!");
									ShowBlockedScreen();
									return;

								case 5: // version obsolete
									Debug.LogWarning("Your client version is obsolete please restart/update the game.");
									ShowUpdateScreen();
									return;

								case 6: // invalid request
									Debug.LogError(error.message);
									return;

								case 7: // invalid auth
									Debug.LogError("SERVER: Invalid Auth! Maybe we are not logged in.");
									return;
							}
						}

                        // The same JSON is parsed again as the typed result; a null result stops
                        // with a JSON error.
                        T result = core.JsonExtension.FromJson<T>(rawJson);
                        if (result == null)
                        {
                            Debug.LogWarning("Could not parse root object with type: " + typeof(T));
                            ShowInternalJsonError();
                            return;
                        }

                        // A missing or non-positive server time is replaced by the request timeout
                        // in whole seconds, e.g. a 29.2-second timeout gives 30.
                        if (result.time <= 0) result.time = Mathf.CeilToInt((float)action.GetTimeout().TotalSeconds);
                        try
                        {
							// Both timings are clamped at zero; if this fails, the error is logged
							// and the result is still handled.
							result.server = Math.Max(core.JsonExtension.FromTimeString(result.time).Ticks, 0);
							result.client = Math.Max(core.JsonExtension.FromTimeString(clientIn).Ticks - clientOut.Ticks, 0);
						}
                        catch (Exception e)
                        {
                            Debug.LogError("Error calculating timeDelta: " + e.Message);
                        }

                        Debug.Log(Json.Serialize(result));

                        result.HandleResult(action);

                        return;
                    }
                    catch (Exception e) { ReportClientError("HandleResult", e, action, rawJson); }
                });
			}
			catch (Exception e)
			{
				EndRequestEvent();
				ReportClientError("SendRequest", e, action);
			}
        }

        public void EndRequestEvent()
        {
            if (OnEndRequest != null)
                OnEndRequest();
		}

		void ReportClientError<T>(string error, Exception e, RequestAction<T> action, string rawJson = "") where T : core.Result
        {
            // Returns without sending when the failed action is itself reportClientError, so
            // reporting failures cannot loop. Action fields are joined as "key=value " pairs, e.g.
            // "action=login id=3 ".
            var fields = new Dictionary<string, string>();
            var sb = new StringBuilder();

            foreach (var item in action.GetFields())
            {
                if (item.Key == "action" && item.Value == "reportClientError")
                    return;
                sb.Append(item.Key).Append("=").Append(item.Value).Append(" ");
            }

            fields.Add("error", error);
            fields.Add("message", e.Message);
            fields.Add("trace", e.StackTrace);
            fields.Add("parameter", sb.ToString());

			// The raw reply is attached only when one was received.
			if (!string.IsNullOrEmpty(rawJson))
				fields.Add("raw data", rawJson);

			new ReportClientError(fields).Run();
        }

        /// <summary>
        /// Outside the Game scene the error controller shows the notice directly. Inside it, a
        /// dialog is queued on UiController.InitializedEvent, with English text if localization has
        /// not loaded yet.
        /// </summary>
        public void ShowNetworkNotReachable()
        {
            if (SceneManager.GetActiveScene().name != "Game")
            {
                errorController.ShowNetworkNotReachable();
                return;
            }

			if (Models.i18n == null)
            {
                UiController.InitializedEvent += () =>
                {
                    Dialog.Show("Error", "Network is not reachable.");
                };
            }
            else
            {
                UiController.InitializedEvent += () =>
                {
                    Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("errNetworkNotReachable"));
                };
            }
        }

        /// <summary>
        /// Mirrors ShowNetworkNotReachable: it hides error screens outside Game and otherwise
        /// queues sliding the dialog out.
        /// </summary>
        public void HideNetworkNotReachable()
		{
			if (SceneManager.GetActiveScene().name != "Game")
			{
				errorController.HideAllErrors();
				return;
			}

			UiController.InitializedEvent += () => 
			{
				Dialog.GetInstance().SlideOut();
			};
		}

		/// <summary>
		/// Has an effect only outside the Game scene.
		/// </summary>
		public void ShowInternalJsonError()
        {
            if (SceneManager.GetActiveScene().name != "Game")
            {
                errorController.ShowInternalJson();
                return;
            }
        }

        public void ShowBlockedScreen()
        {
			UiController.overlay.ShowFullscreen("userBlocked");
		}

		public void ShowUpdateScreen()
        {
            UiController.overlay.ShowFullscreen("updateWarning");
        }

		/// <summary>
		/// Maps link keys to external pages; keys ending in _en and _de pick the language version.
		/// </summary>
		private static readonly Dictionary<string, string> _externalLinks = new Dictionary<string, string>
		{
            { "facebook", "https://www.facebook.com/examplegamestudio/?fref=ts" },
            { "gamePage", "http://www.game-studio.example/bloody-war" },
            { "help", "http://www.game-studio.example/help/bloody-war" },
            { "twitter", "https://twitter.com/ExampleGameStudio" },
            { "youtube", "https://www.youtube.com/channel/YOUR_CHANNEL_ID" },
            { "terms_en", "https://static.game-studio.example/AGB_EN.pdf" }, 
            { "terms_de", "https://static.game-studio.example/AGB.pdf" },
            { "imprint_en", "http://www.game-studio.example/imprint" },
            { "imprint_de", "http://www.game-studio.example/de/imprint" },
            { "privacy_en", "https://static.game-studio.example/privacy_statement_EN.pdf" },
            { "privacy_de", "https://static.game-studio.example/privacy_statement.pdf" },
			{ "legal_en", "http://www.game-studio.example/imprint/#Terms" },
			{ "legal_de", "http://www.game-studio.example/de/imprint/#Terms" },
        };

		public static void OpenExternalSite(string type) {
			string url;
			// Unknown keys and null entries open nothing.
			if (_externalLinks.TryGetValue(type, out url) && url != null)
				Application.OpenURL(url);
		}
	}
}
