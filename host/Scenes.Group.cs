// The Game scene's group part: the group window (search, a group's profile, founding, the own group
// and its wars), the group war result's content, the war registration page and the HUD's war widgets.
using System.Linq;
using drataVio;
using prefabs;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
	public static partial class Scenes {
		/// <summary>
		/// The member row is built first because two pages take it as memberPrefab: the group
		/// window's search result and the own group page. It is also passed to Logos below.
		/// </summary>
		static partial void GroupPages() {
			var member = GroupMemberPrefab();
			var group = GroupWindow(member);
			GroupWarResultContent();
			var registration = GroupWarRegistration();
			// HudWidget destroys the blank object the field held, and the field is then set to the
			// new widget's object. The argument is read before the assignment, so the old object
			// is the one destroyed.
			var countdown = game.groupWarCountdown = HudWidget<GroupWarCountdown>(game.groupWarCountdown, "GroupWarCountdown").gameObject;
			var standings = HudWidget<GroupWarStandings>(game.groupWarStandings, "GroupWarStandings");
			// The standings widget is kept as a component because its Details button needs
			// ShowDetails; only its object goes into the GameController.
			game.groupWarStandings = standings.gameObject;
			Click(Add<Button>(standings.gameObject, "Details"), standings.ShowDetails);
			// The logo sprites go into the ResourceHolder found anywhere under the game's root,
			// inactive objects included.
			LogoArt(game.transform.root.GetComponentInChildren<ResourceHolder>(true));
			// The member prefab is in this list too, so its logos are switched on along with those
			// of every part that shows a group logo.
			foreach (var part in new[] { group.gameObject, overlay.groupWarResult.gameObject, registration, countdown, standings.gameObject, member.gameObject })
				Logos(part);
		}

		// ---- The group window "group": the search with a group's profile, founding a group, the own group.

		static GroupPagesController GroupWindow(GroupMember member) {
			var group = Fullscreen<GroupPagesController>("group", g => {
				g.searchPage = Add<SearchPage>(g.gameObject, "Search", "Untagged", false, s => {
					s.groupListScroller = Scroller<GroupListScroller, GroupListEntry>(s.gameObject);
					// The search result gets the shared member row as memberPrefab, as the own
					// group page does below.
					s.result = Add<SearchResultGroup>(s.gameObject, "Result", "Untagged", false, r => r.memberPrefab = member);
				});
				g.createPage = Add<CreatePage>(g.gameObject, "Create", "Untagged", false, c => c.logo = LogoBuilder(c.gameObject));
				g.myGroupPage = Add<MyGroupPage>(g.gameObject, "MyGroup", "Untagged", false, m => {
					m.memberPrefab = member;
					// The group wars page is nested in the own group page, which switches between
					// it and its Group object.
					m.groupWarsPage = Add<GroupWarsPage>(m.gameObject, "GroupWars", "Untagged", false,
						w => w.listScroller = Scroller<GroupWarListScroller, GroupWarListEntry>(w.gameObject));
					m.groupPage = Child(m.gameObject, "Group");
					m.membersContainer = Child(m.groupPage, "Members");
					m.settingsBox = Child(m.groupPage, "Settings", false);
					m.motdInput = Add<InputField>(m.settingsBox, "Motd");
					m.profileTextInput = Add<InputField>(m.settingsBox, "ProfileText");
					// searchingCheck is the Check child of the Searching button. MyGroupPage
					// reaches the button again through the check's parent.
					m.searchingCheck = Child(Add<Button>(m.settingsBox, "Searching").gameObject, "Check");
					m.memberEditor = Child(m.gameObject, "MemberEditor", false);
					m.promote = Add<Button>(m.memberEditor, "Promote");
					m.demote = Add<Button>(m.memberEditor, "Demote");
					m.removeMember = Add<Button>(m.memberEditor, "Remove");
					// The editor's four action buttons are made here, so MyGroupPage can show or
					// hide each one by the user's rights.
					m.leaveGroup = Add<Button>(m.memberEditor, "Leave");
				});
			});
			Click(Add<Button>(group.gameObject, "Close"), group.Close);
			// The pages are wired after Fullscreen returns, once their fields are set.
			SearchPage(group, group.searchPage);
			CreatePage(group, group.createPage);
			MyGroupPage(group.myGroupPage);
			return group;
		}

		static void SearchPage(GroupPagesController group, SearchPage search) {
			Click(search.myGroup, () => group.ShowMyGroup());
			Click(search.createGroup, group.ShowCreate);
			var submit = Add<Button>(search.gameObject, "Search");
			// The search caption moves into the new Search button and keeps its local layout.
			search._captionSearch.transform.SetParent(submit.transform, false);
			Click(submit, search.Search);
			Click(Add<Button>(search.gameObject, "ResetSearch"), search.ResetSearch);
			// The Open button is added to the scroller's template row.
			var row = Row<GroupListEntry>(search.groupListScroller);
			Click(Add<Button>(row.gameObject, "Open"), row.ShowGroup);

			var result = search.result;
			result.membersContainer.SetActive(true);
			result.acvContainer.SetActive(true);
			// The GroupAchievement component is added inside the prefab callback, and the button's
			// click is wired to its OnClick there. GetComponent then returns that same component
			// as acvPrefab.
			result.acvPrefab = Prefab<Button>("GroupAchievement", b => Click(b, b.gameObject.AddComponent<GroupAchievement>().OnClick)).GetComponent<GroupAchievement>();
			Click(result.myGroup, () => group.ShowMyGroup());
			Click(result.createGroup, group.ShowCreate);
			// Back on the result hides it through the search page, not through the result itself.
			Click(Add<Button>(result.gameObject, "Back"), search.HideResult);
			Click(result.applicationStart, result.StartApplication);
			Click(result.applicationStop, result.StopApplication);
			Click(result.applicationSubmit, result.SubmitApplication);
			Click(result.applicationCancel, result.CancelApplication);
		}

		static void CreatePage(GroupPagesController group, CreatePage create) {
			var submit = Add<Button>(create.gameObject, "Submit");
			create.submitCaption.transform.SetParent(submit.transform, false);
			Click(submit, create.OnSubmit);
			Click(Add<Button>(create.gameObject, "Back"), group.HideCreate);
		}

		/// <summary>The group logo's editor: a preview and a selector a layer, each with its previous and next buttons.</summary>
		static LogoBuilderPage LogoBuilder(GameObject parent) {
			return Add<LogoBuilderPage>(parent, "Logo", "Untagged", true, l => {
				l.preview = Add<SimpleLogo>(l.gameObject, "Preview");
				l.background = LogoLayer(l.gameObject, "Background");
				l.middle = LogoLayer(l.gameObject, "Middle");
				l.foreground = LogoLayer(l.gameObject, "Foreground");
			});
		}

		static LogoLayerSelector LogoLayer(GameObject builder, string name) {
			var layer = Add<LogoLayerSelector>(builder, name);
			Click(Add<Button>(layer.gameObject, "Prev"), layer.ShowPrev);
			Click(Add<Button>(layer.gameObject, "Next"), layer.ShowNext);
			return layer;
		}

		static void MyGroupPage(MyGroupPage page) {
			Click(Add<Button>(page.groupPage, "GroupWars"), page.ShowGroupWarsPage);
			Click(Add<Button>(page.settingsBox, "Save"), page.SaveSettings);
			// The Searching button is found as the parent of searchingCheck. The check itself only
			// shows the state.
			Click(page.searchingCheck.transform.parent.GetComponent<Button>(), page.ToggleSearching);
			// The delete button moves under the group page, so it is hidden with that page while
			// the group wars page is shown.
			page.deleteGroup.transform.SetParent(page.groupPage.transform, false);
			Click(page.deleteGroup, page.DeleteGroup);
			Click(Add<Button>(page.memberEditor, "Profile"), page.ShowMemberProfile);
			Click(page.promote, page.PromoteMember);
			Click(page.demote, page.DemoteMember);
			Click(page.removeMember, page.RemoveMember);
			Click(page.leaveGroup, page.LeaveGroup);
			Click(Add<Button>(page.memberEditor, "Close"), page.HideMemberEditor);

			var wars = page.groupWarsPage;
			Click(Add<Button>(wars.gameObject, "Back"), page.HideGroupWarsPage);
			var row = Row<GroupWarListEntry>(wars.listScroller);
			Click(Add<Button>(row.gameObject, "Open"), row.ShowResult);
		}

		/// <summary>A member's or applicant's row: its action button (set by the program) and a button to the profile.</summary>
		static GroupMember GroupMemberPrefab() {
			// The member row's profile button is wired once, on the prefab that both member lists
			// use.
			var member = Prefab<GroupMember>("GroupMember");
			Click(Add<Button>(member.gameObject, "Profile"), member.ShowProfile);
			return member;
		}

		// ---- The group war result (the core's window "groupWarResult"): the overview and the members' details.

		static void GroupWarResultContent() {
			var result = overlay.groupWarResult;
			Click(Add<Button>(result.overview.gameObject, "Continue"), result.HideOverview);
			Click(Add<Button>(result.overview.gameObject, "Details"), result.ShowDetails);
			var details = result.details;
			details.myMembers.SetActive(true);
			details.opponentMembers.SetActive(true);
			Click(Add<Button>(details.gameObject, "Back"), result.HideDetails);
			Click(Add<Button>(details.gameObject, "OwnGroup"), result.ShowOwnProfile);
			Click(Add<Button>(details.gameObject, "OpponentGroup"), result.ShowOpponentProfile);
			// The entry prefab is stored on the details and kept here to wire its Profile button.
			var entry = details.entryPrefab = Prefab<GroupWarDetailsEntry>("GroupWarDetailsEntry");
			Click(Add<Button>(entry.gameObject, "Profile"), entry.ShowProfile);
		}

		// ---- The window page "groupWarRegistration": the group's sign-up for the next war.

		static GameObject GroupWarRegistration() {
			var page = Page<GroupWarRegistrationPage>("groupWarRegistration", p => {
				// The register and unregister fields hold GameObjects, so the buttons are fetched
				// again by GetComponent for wiring.
				p.registerButton = Add<Button>(p.gameObject, "Register").gameObject;
				p.unregisterButton = Add<Button>(p.gameObject, "Unregister").gameObject;
				var status = Child(p.gameObject, "Status", false);
				p.regText = Add<Text>(status, "Text");
				p.logo = Add<Logo>(status, "Logo");
			});
			Click(page.registerButton.GetComponent<Button>(), page.Register);
			Click(page.unregisterButton.GetComponent<Button>(), page.Unregister);
			return page.gameObject;
		}

		// ---- The HUD's group war widgets, shown by GameController from the group's state.

		/// <summary>The widget in place of the blank object that the GameController's field held.</summary>
		static T HudWidget<T>(GameObject blank, string name) where T : Component {
			// DestroyImmediate removes the blank at once, rather than at the end of the frame,
			// before the widget for the same role is added under the HUD.
			Object.DestroyImmediate(blank);
			return Add<T>(hud.gameObject, name, "Untagged", false);
		}

		/// <summary>Group logo layers as the art numbers them: backgrounds 1-15, middles and foregrounds 1-7.</summary>
		static void LogoArt(ResourceHolder art) {
			// Range(1, 15) yields 1 to 15, so index 0 of the backgrounds is the sprite "1" and
			// index 14 is "15". The middles and foregrounds ask for the names 1 to 7.
			art.logoGroupBackground = Enumerable.Range(1, 15).Select(i => Sprite(i.ToString())).ToArray();
			art.logoGroupMiddle = Enumerable.Range(1, 7).Select(i => Sprite(i.ToString())).ToArray();
			art.logoGroupForeground = Enumerable.Range(1, 7).Select(i => Sprite(i.ToString())).ToArray();
		}

		/// <summary>The logos shown (FillFields puts each one's button on its own object).</summary>
		static void Logos(GameObject part) {
			// The true argument includes logos under inactive objects, so the logos of rows and
			// hidden pages are reached too.
			foreach (var logo in part.GetComponentsInChildren<Logo>(true))
				logo.gameObject.SetActive(true);
		}

		/// <summary>The row a scroller copies.</summary>
		static T Row<T>(Component scroller) where T : Component {
			return scroller.GetComponent<InfiniteScroll>().itemBase.GetComponent<T>();
		}
	}
}
