/*
 * Builds and runs server requests as objects. A subclass constructor passes an action name and
 * adds string fields. Run disables any attached button and hands the object to
 * App.instance.SendSocketRequest, and the reply comes back through the callback methods. On a
 * reply the buttons are re-enabled, the reply's model data is applied and change notifications
 * fired, and server events run; then the subclass hook and the caller's delegate are called and
 * the overlay feedback is shown. The non-generic base holds the name-to-type table the binder uses
 * when replies are read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using drataVio.core.caching;
using drataVio.models;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using scene.ui;
using prefabs;

namespace drataVio.core.actions {
    /// <summary>
    /// Static fields in a generic class exist once per closed type, so the shared mapping table and
    /// default binder sit in this non-generic base and exist once for all updates.
    /// </summary>
    public abstract class AbstractUpdate {
        /// <summary>
        /// Keys are the type names that Binder.BindToType looks up; a name missing here makes that
        /// lookup throw.
        /// </summary>
        public static readonly Dictionary<string, Type> DEFAULT_MAPPINGS = new Dictionary<string, Type> {
            {"user",                    typeof(drataVio.models.profiles.UserProfile)},
            {"userProfile",      		        typeof(drataVio.models.profiles.UserProfileable)},
            {"group",           		typeof(drataVio.models.profiles.GroupProfile)},
            {"npc",             		typeof(drataVio.models.profiles.NpcProfile)},
            {"admin",           		typeof(drataVio.models.profiles.AdminProfile)},
            {"clearMapEvent",   		typeof(drataVio.core.serverEvent.ClearMapEvent)},
            {"groupWarEndEvent",        typeof(drataVio.core.serverEvent.GroupWarEndEvent)},
            {"achievementEvent",		        typeof(drataVio.core.serverEvent.AchievementEvent)},
            { "rankUpEvent",            typeof(drataVio.core.serverEvent.RankUpEvent)},
            { "questEvent",             typeof(drataVio.core.serverEvent.QuestEvent) },
            { "questDailyEvent",        typeof(drataVio.core.serverEvent.QuestDailyEvent) },
            { "battleStartEvent",       typeof(drataVio.core.serverEvent.BattleStartEvent) },
            { "battleReportEvent",      typeof(drataVio.core.serverEvent.BattleReportEvent) },
            { "hasBeenAttackedEvent",   typeof(drataVio.core.serverEvent.HasBeenAttackedEvent) },
            { "groupJoinedEvent",       typeof(drataVio.core.serverEvent.GroupJoinedEvent) },
            { "deleteGroupEvent",       typeof(drataVio.core.serverEvent.DeleteGroupEvent) },
            { "dismissedFromGroupEvent",       typeof(drataVio.core.serverEvent.DismissedFromGroupEvent) },
            { "transportRazziaEvent",   typeof(drataVio.core.serverEvent.TransportRazziaEvent) },
            { "transportPatrolEvent",   typeof(drataVio.core.serverEvent.TransportPatrolEvent) },
            { "unlockUnitEvent",        typeof(drataVio.core.serverEvent.UnlockUnitEvent) },
            { "groupRankChangedEvent",        typeof(drataVio.core.serverEvent.GroupRankChangedEvent) },
            { "xmasStarsEvent",        typeof(drataVio.core.serverEvent.XmasStarEvent) },
            { "xmasRewardEvent",        typeof(drataVio.core.serverEvent.XmasRewardEvent) },
            { "chatMessageEvent",        typeof(drataVio.core.serverEvent.ChatMessageEvent) },
            { "modelsEvent",        typeof(drataVio.core.serverEvent.ModelsEvent) },
            { "userHofEvent",        typeof(drataVio.core.serverEvent.UserHofEvent) },
            { "groupHofEvent",        typeof(drataVio.core.serverEvent.GroupHofEvent) },
            { "happeningStartEvent",        typeof(drataVio.core.serverEvent.HappeningStartEvent) },
            { "happeningEndEvent",        typeof(drataVio.core.serverEvent.HappeningEndEvent) },
            { "happeningWinEvent",        typeof(drataVio.core.serverEvent.HappeningWinEvent) },
            { "durationItemExpiredEvent",        typeof(drataVio.core.serverEvent.DurationItemExpiredEvent) },
            { "soldDecorationWareEvent",        typeof(drataVio.core.serverEvent.SoldDecorationWareEvent) },
            { "challengeRankUpEvent",        typeof(drataVio.core.serverEvent.ChallengeRankUpEvent) },
            { "unlockChallengeEvent",        typeof(drataVio.core.serverEvent.UnlockChallengeEvent) },
            { "showAdEvent",        typeof(drataVio.core.serverEvent.ShowAdEvent) },
        };

        /// <summary>
        /// Shared by every update built without additional mappings.
        /// </summary>
        protected static readonly SerializationBinder DEFAULT_BINDER = new Binder(DEFAULT_MAPPINGS);
    }

    /// <summary>
    /// T is the result type read from a reply; each instance is both the request description and
    /// its own response handler.
    /// </summary>
    public abstract class AbstractUpdate<T> : AbstractUpdate, SocketHttpCacheable, RequestAction<T> where T : Result {
        private readonly string _name;
        private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        private readonly SerializationBinder _binder;
        /// <summary>
        /// Each delegate can be set only once per instance; see SetOnSuccess and SetOnError.
        /// </summary>
        private OnSuccessDelegate _successDelegate;
        private OnErrorDelegate _errorDelegate;
        /// <summary>
        /// Either button or both may be set. Both are disabled on Run and re-enabled on an error
        /// reply, a normal success or completion.
        /// </summary>
        private Button _button;
        private UpgradeButton2 _upgradeButton2;
        private HttpMethod _httpMethod;

        public delegate void OnSuccessDelegate(T result);
        public delegate void OnErrorDelegate(T result);

        /// <summary>
        /// A null or empty name throws ArgumentException before anything is stored.
        /// </summary>
        protected AbstractUpdate(string name, HttpMethod httpMethod, Dictionary<string, Type> additionalMappings = null) {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("name = " + name);

            _httpMethod = httpMethod;
            SerializationBinder binder;
            if (additionalMappings == null) {
                binder = DEFAULT_BINDER;
            }
            else {
                // Default entries overwrite additional entries with the same key. The caller's
                // dictionary itself is filled and then handed to the new Binder.
                foreach (KeyValuePair<string, Type> entry in DEFAULT_MAPPINGS)
                    additionalMappings[entry.Key] = entry.Value;
                binder = new Binder(additionalMappings);
            }
            _name = name;
            _binder = binder;
            // Every request carries action=name. Because fields go in through Dictionary.Add, a
            // subclass that adds its own "action" field throws ArgumentException.
            AddField("action", _name);
        }

        /// <summary>
        /// Most actions use this form: POST with the default binder.
        /// </summary>
        protected AbstractUpdate(string name)
            : this(name, HttpMethod.Post, null) {
        }

        /// <summary>
        /// Static, so one LogErrorHandler serves every instance with the same T. It receives every
        /// error report and is the only handler for HTTP and JSON errors.
        /// </summary>
        private static readonly AbstractErrorHandler<T> errorHandler = new LogErrorHandler<T> ();

        public SerializationBinder GetBinder() {
            return _binder;
        }

        public string GetName() {
            return _name;
        }

        public Dictionary<string, string> GetFields() {
            return _fields;
        }

        public Dictionary<string, string> GetHeaders() {
            return _headers;
        }

        private string identifier;
        /// <summary>
        /// POST requests and requests with no fields get an empty identifier, which is not cached.
        /// Otherwise the fields are joined as key=value pairs with "&amp;" and cached, so fields
        /// added after the first call are not reflected. For example, action=getUser and userID=5
        /// give "action=getUser&amp;userID=5".
        /// </summary>
        public string GetIdentifier () {
            if (identifier == null) {
                if (_httpMethod == HttpMethod.Post || _fields.Count == 0) {
                    return string.Empty;
                }

                var identifierBuilder = new StringBuilder();

                foreach (var entry in _fields) {
                    identifierBuilder.Append(entry.Key).Append("=").Append(entry.Value).Append("&");
                }
                // ToString(0, Length - 1) drops the trailing "&".
                identifier = identifierBuilder.ToString(0, identifierBuilder.Length - 1);
            }

            return identifier;
        }

        public HttpMethod GetHttpMethod() {
            return _httpMethod;
        }

        public void OnHttpError(SocketConnection.HttpSocketResponse response) {
            EnableButton();
            errorHandler.OnHttpError(response);
        }

        public void OnJsonError(Exception exception) {
            EnableButton();
            errorHandler.OnJsonError(exception);
        }

        /// <summary>
        /// Model data and server events are applied on an error only when the response carries
        /// wares. The log handler, the subclass hook and the error delegate run in that order
        /// either way.
        /// </summary>
        public void OnError (Response<T> response) {
            EnableButton();
            if (response.wares != null) {
                OnResponse(response);
            }
            errorHandler.OnError(response);
            OnError(response.result);
            if (_errorDelegate != null) {
                _errorDelegate(response.result);
            }

			if (UiController.overlay != null) {
				UiController.overlay.feedback.Show();
			}
        }

        /// <summary>
        /// A blocked or needs-update result stops here. This method does not re-enable the button,
        /// no models or events are applied, and no delegate runs.
        /// </summary>
        public void OnSuccess (Response<T> response) {
            if (response.result.isBlocked) {
                // On the loading scene the screen is passed to StartGame as a callback instead of
                // being shown directly.
                if (SceneManager.GetActiveScene().name == "LoadingScreen") {
                    App.instance.loadingScreenController.StartGame(() => App.instance.ShowBlockedScreen());
                }
                else {
                    App.instance.ShowBlockedScreen();
                }
                return;
            }

            if (response.result.needsUpdate) {
                if (SceneManager.GetActiveScene().name == "LoadingScreen") {
                    App.instance.loadingScreenController.StartGame(() => App.instance.ShowUpdateScreen());
                }
                else {
                    App.instance.ShowUpdateScreen();
                }
                return;
            }

            // Models and events are applied before the subclass hook and the delegate, so both see
            // the updated models.
            EnableButton();
            OnResponse(response);
            OnSuccess(response.result);
            if (_successDelegate != null) {
                _successDelegate(response.result);
            }

			if (UiController.overlay != null) {
				UiController.overlay.feedback.Show();
			}
        }

        /// <summary>
        /// GET replies are expected to carry no model data and return without touching any model.
        /// </summary>
        private void UpdateModels(Response<T> response) {
            if (_httpMethod == HttpMethod.Get) {
                Debug.Assert(response.all == null &&
                    response.con == null &&
                    response.i18n == null &&
                    response.user == null &&
                    response.town == null &&
                    response.map == null &&
                    response.group == null &&
                    response.wares == null);
                return;
            }
            // All eight MaybeUpdate calls run before any FireIfUpdated call, so change handling
            // starts only after every model in the reply has been applied.
            var all = ChangeEventSource<drataVio.models.All>.MaybeUpdate(response.all);
            var con = ChangeEventSource<drataVio.models.Constants>.MaybeUpdate(response.con);
            var i18n = ChangeEventSource<drataVio.models.Localization>.MaybeUpdate(response.i18n);
            var user = ChangeEventSource<drataVio.models.User>.MaybeUpdate(response.user);
            var town = ChangeEventSource<drataVio.models.Town>.MaybeUpdate(response.town);
            var map = ChangeEventSource<drataVio.models.Map>.MaybeUpdate(response.map);
            var group = ChangeEventSource<drataVio.models.Group>.MaybeUpdate(response.group);
            var wares = ChangeEventSource<drataVio.models.Wares>.MaybeUpdate(response.wares);

            // Each FireIfUpdated result is OR-ed into one mask, so Models.MaybeFireChanged gets a
            // single combined value.
            var mask = ChangeEventSource<drataVio.models.All>.FireIfUpdated(all, response.all) 
                       | ChangeEventSource<drataVio.models.Constants>.FireIfUpdated(con, response.con)
                       | ChangeEventSource<drataVio.models.Localization>.FireIfUpdated(i18n, response.i18n)
                       | ChangeEventSource<drataVio.models.User>.FireIfUpdated(user, response.user)
                       | ChangeEventSource<drataVio.models.Town>.FireIfUpdated(town, response.town)
                       | ChangeEventSource<drataVio.models.Map>.FireIfUpdated(map, response.map)
                       | ChangeEventSource<drataVio.models.Group>.FireIfUpdated(group, response.group)
                       | ChangeEventSource<drataVio.models.Wares>.FireIfUpdated(wares, response.wares);
            Models.MaybeFireChanged(mask);
        }

        /// <summary>
        /// Server events fire after the models are updated, in the order the reply lists them; a
        /// null event list skips them.
        /// </summary>
        private void OnResponse(Response<T> response) {
            UpdateModels(response);

            if (response.events == null)
                return;

            foreach (drataVio.core.serverEvent.IServerEvent e in response.events)
                e.Fire();
        }

        /// <summary>
        /// Hooks for subclasses; each runs before the caller's matching delegate.
        /// </summary>
        protected virtual void OnError(T result) {
        }

        protected virtual void OnSuccess(T result) {
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated field name. Ints go out via
        /// ToString and bools as "1" or "0".
        /// </summary>
        public void AddField(string fieldName, string value) {
            _fields.Add(fieldName, value);
        }

        public void AddField(string fieldName, int value) {
            _fields.Add(fieldName, value.ToString());
        }

        public void AddField(string fieldName, bool value) {
            _fields.Add(fieldName, value ? "1" : "0");
        }

        public void AddHeader(string headerName, string value) {
            _headers.Add(headerName, value);
        }

        /// <summary>
        /// Throws InvalidOperationException if a success delegate is already set; returns this so
        /// that calls can be chained.
        /// </summary>
        public AbstractUpdate<T> SetOnSuccess(OnSuccessDelegate successDelegate) {
            if (_successDelegate != null) {
                throw new InvalidOperationException("successDelegate already set");
            }

            _successDelegate = successDelegate;
            return this;
        }

        public AbstractUpdate<T> SetOnError(OnErrorDelegate errorDelegate) {
            if (_errorDelegate != null) {
                throw new InvalidOperationException("errorDelegate already set");
            }

            _errorDelegate = errorDelegate;
            return this;
        }

        public AbstractUpdate<T> SetButton(Button button) {
            _button = button;
            return this;
        }

        public AbstractUpdate<T> SetButton(UpgradeButton2 upgradeButton2) {
            _upgradeButton2 = upgradeButton2;
            return this;
        }

        /// <summary>
        /// Disables the buttons first, so they stay off until a reply or OnComplete re-enables
        /// them.
        /// </summary>
        public void Run() {
            DisableButton();
            App.instance.SendSocketRequest(this);
        }

        /// <summary>
        /// Throws if a success delegate was already set on this instance, since SetOnSuccess allows
        /// only one.
        /// </summary>
        public void Run(OnSuccessDelegate successDelegate) {
            SetOnSuccess(successDelegate).Run();
        }

        public void Run(OnSuccessDelegate successDelegate, OnErrorDelegate errorDelegate) {
            SetOnSuccess(successDelegate)
                .SetOnError(errorDelegate)
                .Run();
        }

        public void OnComplete() {
            EnableButton();
        }

        private void DisableButton() {
            if (_button != null) {
                _button.interactable = false;
            }

            if (_upgradeButton2 != null) {
                _upgradeButton2.interactable = false;
            }
        }

        private void EnableButton() {
            if (_button != null) {
                _button.interactable = true;
            }

            if (_upgradeButton2 != null) {
                _upgradeButton2.interactable = true;
            }
        }
    }
}
