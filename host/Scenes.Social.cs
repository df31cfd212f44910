// The Game scene's social pages: news, quests, rankings and halls of fame, friends, the player search, the
// Christmas event (its page and its tree in the town), the chat overlay's controls and the feedback popups'
// way on; the HUD's buttons that open the pages.
using System.Linq;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
	public static partial class Scenes {
		static partial void SocialPages() {
			// ---- News: a block of text and an image a part of the news, copied into its content.
			var news = Page<NewsPage>("news", p => {
				p.textElement = Prefab<Text>("NewsText");
				p.imageElement = Prefab<NewsImage>("NewsImage");
			});
			news.contentContainer.SetActive(true);

			// ---- Quests: a row a quest, its progress out of 100.
			var quests = Page<QuestsPage>("quests", p => p.questScroller = Scroller<QuestScroller, QuestEntity>(p.gameObject));
			Row<QuestEntity>(quests.questScroller)._progress.maxValue = 100;

			// ---- Rankings, and the halls of fame of players and of groups; a tap on the own rank shows the range around it.
			var rankings = Page<RankingsPage>("rankings", p => {
				p.rankingType = "battle";
				p.rankingScroller = Rankings(p.gameObject);
				p._myRank = OwnRank(p.gameObject, "MyRank");
			});
			Click(ButtonOn(rankings._myRank), rankings.ToggleMyRange);
			foreach (var type in new[] { "hof", "groupHof" }) {
				var hof = Page<HofPage>(type, p => {
					p.rankingType = type;
					p.rankingScroller = Rankings(p.gameObject);
					p.myRank = OwnRank(p.gameObject, "MyRank");
					p.myRankToggle = OwnRank(p.gameObject, "MyRankToggle");
					p.leaders = Enumerable.Range(0, 3).Select(i => Add<HofLeader>(p.gameObject, "Leader " + i)).ToArray();
				});
				hof._ddlMonth.optionPrefab = Prefab<Button>("MonthOption", b => Add<Text>(b.gameObject, "Label"));
				hof._ddlMonth.gameObject.SetActive(true);
				Click(ButtonOn(hof.myRankToggle), hof.ToggleMyRange);
				Click(Add<Button>(hof.gameObject, "CurrentRanking"), hof.ShowCurrentRanking);
			}

			// ---- Friends: rows of five, the first led by the button that invites by mail; the invitation panel (its Start wires its buttons).
			var friends = Page<FriendlistPage>("friends", p => p.friendlistScroller = Scroller<FriendlistScroller, FriendlistRowEntity>(p.gameObject));
			var friendRow = Row<FriendlistRowEntity>(friends.friendlistScroller);
			friendRow.friendlistItems = Enumerable.Range(0, 5).Select(i => Add<FriendlistItem>(friendRow.gameObject, "Friend " + i, "Untagged", true, f => f._logo = Add<Logo>(f.gameObject, "_logo"))).ToArray();
			Click(ButtonOn(friendRow.addFriendButton.transform), friends.ShowInvitationPopup);
			friends.invitationPopup.gameObject.SetActive(true);

			// ---- The player search: a search button; a result row's friend buttons and its message box.
			var search = Page<PlayerSearchPage>("playerSearch", p => p.playerSearchScroller = Scroller<PlayerSearchScroller, PlayerSearchResultEntry>(p.gameObject));
			Click(Add<Button>(search.gameObject, "Search"), search.StartSearch);
			var result = Row<PlayerSearchResultEntry>(search.playerSearchScroller);
			result.logo.gameObject.SetActive(true);
			Click(result.addFriend, result.AddFriend);
			Click(result.removeFriend, result.RemoveFriend);
			Click(Add<Button>(result.gameObject, "StartSendMessage"), result.StartSendMessage);
			Click(Add<Button>(result.sendMessageContainer, "Send"), result.SendMessage);
			Click(Add<Button>(result.sendMessageContainer, "Cancel"), result.CancelMessage);

			// ---- The Christmas event's page (its tree in the town opens it).
			var xmas = Page<XmasEventPage>("xmasEvent");
			Click(xmas.claimReward, xmas.OnClaimRewardClick);

			// ---- The HUD's buttons to the pages, as the editor passes each page's tag to the content's ShowWindow.
			var content = window.transform.parent.GetComponent<ContentController>();
			foreach (var tag in new[] { "news", "quests", "rankings", "hof", "groupHof", "friends", "playerSearch" })
				Click(Add<Button>(hud.main, "Window " + tag), () => content.ShowWindow(tag));

			// ---- The chat: the HUD's toggle, the channel tabs, the send button; a message's writer and report button.
			var chat = game.chatOverlay;
			Click(Add<Button>(hud.main, "Chat"), chat.ToggleChat);
			Click(ButtonOn(chat.globalTab.transform), () => chat.ShowChannel("global"));
			Click(ButtonOn(chat.groupTab.transform), () => chat.ShowChannel("group"));
			Click(Add<Button>(chat.chatWindow, "Send"), chat.Send);
			var message = Row<ChatWindowMessage>(chat.messageScroller);
			var writer = message.writerName.gameObject.AddComponent<Button>();
			writer.targetGraphic = message.writerName;
			Click(writer, message.OnWriterClicked);
			Click(ButtonOn(message.reportButton.transform), message.OnReportClicked);

			// ---- The feedback popups: a tap on the shown one moves on to the next.
			Click(Add<Button>(overlay.feedback.gameObject, "Next"), overlay.feedback.Next);
		}

		/// <summary>The town's Christmas decorations, shown while the event runs: a tree that opens the event's page, its reward sign.</summary>
		static SpecialEventsController SpecialEvents(GameObject town) {
			return Add<SpecialEventsController>(town, "SpecialEvents", "Untagged", true, s => {
				s.xmasContainer = Child(s.gameObject, "Xmas", false);
				var tree = Add<BoxCollider>(s.xmasContainer, "Tree", "xmasEvent");
				tree.transform.position = new Vector3(-8, -4, 20);
				tree.size = new Vector3(2, 2, 2);
				s.xmasRewardIndicator = Child(tree.gameObject, "RewardIndicator", false);
			});
		}

		/// <summary>A ranking list; its row's medals for the places 1 to 3 and the rest.</summary>
		static RankingScroller Rankings(GameObject page) {
			var scroller = Scroller<RankingScroller, RankingEntry>(page);
			Row<RankingEntry>(scroller)._positionSprites = PositionSprites();
			return scroller;
		}

		static RankingEntry OwnRank(GameObject page, string name) {
			return Add<RankingEntry>(page, name, "Untagged", true, e => e._positionSprites = PositionSprites());
		}

		static Sprite[] PositionSprites() {
			return Enumerable.Range(1, 4).Select(i => Sprite("position" + i)).ToArray();
		}
	}
}
