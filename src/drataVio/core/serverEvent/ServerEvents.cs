/*
 * Defines the server event types: each one carries plain data fields that are set before Fire is
 * called, and Fire passes the instance to whoever listens. Most types have their own static On
 * event, so listeners subscribe per type rather than per instance and stay attached until they
 * unsubscribe. ModelsEvent instead feeds up to eight model snapshots into ChangeEventSource and
 * then raises one combined model change. ShowAdEvent has no listeners and plays an ad directly.
 */
using UnityEngine;
using System;
using drataVio.core.serverEvent;
using drataVio.models.profiles;
using drataVio.models;
using drataVio.core.actions;

namespace drataVio.core.serverEvent {
	#region Event Classes Declarations

	/// <summary>
	/// Because On is static, every GroupWarEndEvent instance fires to the same handler list.
	/// </summary>
	public class GroupWarEndEvent : IServerEvent {

		public delegate void OnGroupWarEndEventDelegate(GroupWarEndEvent e);
		public static event OnGroupWarEndEventDelegate On;

		public GetGroupWarInfo.GroupWarInfo groupWar;
		
		public void Fire() {
			// An event with no subscribers is null, so the check skips the call instead of
			// throwing NullReferenceException.
			if (GroupWarEndEvent.On != null) {
				GroupWarEndEvent.On(this);
			}
		}
	}

	public class HappeningEndEvent : IServerEvent {

		public delegate void OnHappeningEndEventDelegate(HappeningEndEvent e);
		public static event OnHappeningEndEventDelegate On;

		public string type;
		public IUserProfile winner;
		public int winnerScore;
		
		public void Fire() {
			if (HappeningEndEvent.On != null) {
				HappeningEndEvent.On(this);
			}
		}
	}
	
	/// <summary>
	/// dtEnd is passed to handlers as given; Fire does not check that it lies in the future.
	/// </summary>
	public class HappeningStartEvent : IServerEvent {

		public delegate void OnHappeningStartEventDelegate(HappeningStartEvent e);
		public static event OnHappeningStartEventDelegate On;

		public string type;
		public DateTime dtEnd;
		
		public void Fire() {
			if (HappeningStartEvent.On != null) {
				HappeningStartEvent.On(this);
			}
		}
	}
	
	public class HappeningWinEvent : IServerEvent {

		public delegate void OnHappeningWinEventDelegate(HappeningWinEvent e);
		public static event OnHappeningWinEventDelegate On;

		public string type;
		public int pos;
		public int coins;
		public int score;
		
		public void Fire() {
			if (HappeningWinEvent.On != null) {
				HappeningWinEvent.On(this);
			}
		}
	}

	/// <summary>
	/// Has no fields, so a handler learns only that the event arrived.
	/// </summary>
	public class HasBeenAttackedEvent : IServerEvent {
		
		public delegate void OnHasBeenAttackedEventDelegate(HasBeenAttackedEvent e);
		public static event OnHasBeenAttackedEventDelegate On;
		
		public void Fire() {
			if (HasBeenAttackedEvent.On != null) {
				HasBeenAttackedEvent.On(this);
			}
		}
		
	}

	public class ModelsEvent : IServerEvent {

		public All all;
		public Constants con;
		public Localization i18n;
		public User user;
		public Town town;
		public Map map;
		public Group group;
		public Wares wares;

		/// <summary>
		/// Runs in two passes. First every model goes through MaybeUpdate. Then every model goes
		/// through FireIfUpdated with the result of its own update step, so any per-model change
		/// handler raised in the second pass runs only after all eight update steps have finished.
		/// </summary>
		public void Fire() {

			var fireAll = drataVio.models.ChangeEventSource<All>.MaybeUpdate(all);
			var fireCon = drataVio.models.ChangeEventSource<Constants>.MaybeUpdate(con);
			var fireI18n = drataVio.models.ChangeEventSource<Localization>.MaybeUpdate(i18n);
			var fireUser = drataVio.models.ChangeEventSource<drataVio.models.User>.MaybeUpdate(user);
			var fireTown = drataVio.models.ChangeEventSource<Town>.MaybeUpdate(town);
			var fireMap = drataVio.models.ChangeEventSource<Map>.MaybeUpdate(map);
			var fireGroup = drataVio.models.ChangeEventSource<Group>.MaybeUpdate(group);
			var fireWares = drataVio.models.ChangeEventSource<Wares>.MaybeUpdate(wares);
			
			// The |= operator does not short-circuit, so each later FireIfUpdated still runs after
			// toFire is already set; toFire ends up set if any one of the eight calls reports it.
			var toFire = drataVio.models.ChangeEventSource<All>.FireIfUpdated(fireAll, all);
			toFire |= drataVio.models.ChangeEventSource<Constants>.FireIfUpdated(fireCon, con);
			toFire |= drataVio.models.ChangeEventSource<Localization>.FireIfUpdated(fireI18n, i18n);
			toFire |= drataVio.models.ChangeEventSource<drataVio.models.User>.FireIfUpdated(fireUser, user);
			toFire |= drataVio.models.ChangeEventSource<Town>.FireIfUpdated(fireTown, town);
			toFire |= drataVio.models.ChangeEventSource<Map>.FireIfUpdated(fireMap, map);
			toFire |= drataVio.models.ChangeEventSource<Group>.FireIfUpdated(fireGroup, group);
			toFire |= drataVio.models.ChangeEventSource<Wares>.FireIfUpdated(fireWares, wares);

			// Receives the combined result once, after all per-model passes, rather than once per
			// model.
			drataVio.models.Models.MaybeFireChanged(toFire);
		}
	}

	/// <summary>
	/// QuestDailyEvent and QuestEvent carry the same quest field type but keep separate On lists,
	/// so a handler on one is not called for the other.
	/// </summary>
	public class QuestDailyEvent : IServerEvent {
		
		public delegate void OnQuestDailyEventDelegate(QuestDailyEvent e);
		public static event OnQuestDailyEventDelegate On;
		
		public drataVio.models.User.UserQuest quest;

		public void Fire () {
			if(On != null) {
				On(this);
			}
		}
		
	}

	public class QuestEvent : IServerEvent {

		public delegate void OnQuestEventDelegate(QuestEvent e);
		public static event OnQuestEventDelegate On;

		public drataVio.models.User.UserQuest quest;

		public void Fire () {
			if(On != null) {
				On(this);
			}
		}
		
	}

	public class RankUpEvent : IServerEvent {
		
		public delegate void OnRankUpEventEventDelegate(RankUpEvent e);
		public static event OnRankUpEventEventDelegate On;
		
		public int newRank;
		
		public void Fire() {
			if (RankUpEvent.On != null) {
				RankUpEvent.On(this);
			}
		}
	}

	/// <summary>
	/// Has no On event; firing it acts directly instead of notifying listeners.
	/// </summary>
	public class ShowAdEvent : IServerEvent {

		public void Fire () {
			// Shows an ad only when ads are supported and none is playing, so an event that
			// arrives during playback is ignored rather than starting another ad.
			if(UnityAdsHelper.IsSupported() && !UnityAdsHelper.IsAdPlaying()) {
				UnityAdsHelper.ShowAd().Done();
			}
		}
		
	}

	public class SoldDecorationWareEvent : IServerEvent {

		public delegate void OnSoldDecorationWareEventDelegate(SoldDecorationWareEvent e);
		public static event OnSoldDecorationWareEventDelegate On;

		public IUserProfile buyer;
		public string wareType;
		
		public void Fire() {
			if (SoldDecorationWareEvent.On != null) {
				SoldDecorationWareEvent.On(this);
			}
		}
		
	}
	
	/// <summary>
	/// TransportPatrolEvent and TransportRazziaEvent have identical fields but separate static
	/// events, so subscribers choose which one they hear by the type they attach to.
	/// </summary>
	public class TransportPatrolEvent : IServerEvent {
		
		public delegate void OnTransportPatrolEventDelegate(TransportPatrolEvent e);
		public static event OnTransportPatrolEventDelegate On;
		
		public string wareType;
		public int amount;

		public void Fire() {
			if (TransportPatrolEvent.On != null) {
				TransportPatrolEvent.On(this);
			}
		}
	}
		
	public class TransportRazziaEvent : IServerEvent {
		
		public delegate void OnTransportRazziaEventDelegate(TransportRazziaEvent e);
		public static event OnTransportRazziaEventDelegate On;
		
		public string wareType;
		public int amount;

		public void Fire() {
			if (TransportRazziaEvent.On != null) {
				TransportRazziaEvent.On(this);
			}
		}
	}
	
	public class UnlockChallengeEvent : IServerEvent {
		
		public delegate void OnUnlockChallengeEventDelegate(UnlockChallengeEvent e);
		public static event OnUnlockChallengeEventDelegate On;
		
		public string changeType;

		public void Fire() {
			if (UnlockChallengeEvent.On != null) {
				UnlockChallengeEvent.On(this);
			}
		}
		
	}
	
	public class UnlockUnitEvent : IServerEvent {
		
		public delegate void OnUnlockUnitEventDelegate(UnlockUnitEvent e);
		public static event OnUnlockUnitEventDelegate On;
		
		public string unitType;

		public void Fire () {
			if(On != null) {
				On(this);
			}
		}
		
	}

	public class UserHofEvent : IServerEvent {
		
		public delegate void OnUserHofEventDelegate(UserHofEvent e);
		public static event OnUserHofEventDelegate On;

		public int place;
		public int coins;
		public string messageID;
		
		public void Fire() {
			if (UserHofEvent.On != null) {
				UserHofEvent.On(this);
			}
		}
		
	}

	public class XmasRewardEvent : IServerEvent {
		
		public delegate void OnXmasRewardEventDelegate(XmasRewardEvent e);
		public static event OnXmasRewardEventDelegate On;
		
		public string eventType;
		public string clazz;
		public string type;
		public int num;
		
		public void Fire () {
			if(On != null) {
				On(this);
			}
		}
		
	}

	public class XmasStarEvent : IServerEvent {
		
		public delegate void OnXmasStarEventDelegate(XmasStarEvent e);
		public static event OnXmasStarEventDelegate On;
		
		public int stars;
		public int needed;
		
		public void Fire () {
			if(On != null) {
				On(this);
			}
		}
		
	}

	/// <summary>
	/// Like UnlockChallengeEvent, carries only a changeType string, but its own On list keeps the
	/// two notifications apart.
	/// </summary>
	public class GroupRankChangedEvent : IServerEvent {
		
		public delegate void OnGroupRankChangedEventDelegate(GroupRankChangedEvent e);
		public static event OnGroupRankChangedEventDelegate On;

		public string changeType;
		
		public void Fire() {
			if (GroupRankChangedEvent.On != null) {
				GroupRankChangedEvent.On(this);
			}
		}
	}

	#endregion

}
