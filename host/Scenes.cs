// The two scenes as Unity would load them, built in code: the objects whose fields the program reads,
// with the links the inspector sets and the events wired in the editor. Art is blank; nothing renders.
// A section a view or window; the Game scene's pages of each part of the game are in Scenes.*.cs.
using System;
using System.Linq;
using System.Reflection;
using battle;
using battle.defense;
using battle.play;
using battle.start;
using drataVio;
using drataVio.core;
using drataVio.map;
using drataVio.models;
using drataVio.town;
using prefabs;
using scene;
using scene.audio;
using scene.ui;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host {
	public static partial class Scenes {
		public static void Register() {
			EngineLoop.RegisterScene("LoadingScreen", BuildLoadingScreen);
			EngineLoop.RegisterScene("Game", BuildGame);
		}

		public static void BuildLoadingScreen() {
			var root = Root("LoadingScreen");
			var errors = Add<ErrorController>(root, "Errors");
			var loading = Add<LoadingScreenController>(root, "Loading");
			loading.errorController = errors;
			var app = Add<App>(root, "App");
			app.loadingScreenController = loading;
			app.errorController = errors;
			app.facebook = app.gameObject.AddComponent<FacebookController>();
			root.SetActive(true);
		}

		static GameController game;
		static OverlayController overlay;
		static HeadUpDisplayController hud;
		static Window window;
		static BoosterController attackBoosters, defenseBoosters;

		/// <summary>The Game scene: the UI, the views and their battles, the pages of each part of the game.</summary>
		public static void BuildGame() {
			var root = Root("Game");
			Resources(root);
			Sounds(root);
			var ui = Add<UiController>(root, "UI");
			hud = ui._headUpDisplay = Add<HeadUpDisplayController>(ui.gameObject, "HeadUpDisplay", "Untagged", true, h => {
				h.main = Child(h.gameObject, "main");
				attackBoosters = Boosters(h.battleStart = Child(h.gameObject, "battleStart", false), false);
				defenseBoosters = Boosters(h.battleDefence = Child(h.gameObject, "battleDefence", false), true);
				h.exitTown = Add<TownOwner>(h.gameObject, "exitTown", "Untagged", false, o => Click(ButtonOn(o), () => game.ViewBackPan())).gameObject;
			});
			overlay = ui._overlay = Add<OverlayController>(ui.gameObject, "Overlay");
			overlay.dialog = Add<Dialog>(overlay.gameObject, "Dialog", "Untagged", false, d => States(d.bgAnimator = d.gameObject.AddComponent<Animator>(), "DialogFade", "MaybeHide"));
			States(overlay.dialog.contentAnimator, "DialogSlide");
			overlay.feedback = Add<FeedbackController>(overlay.gameObject, "Feedback");
			overlay.feedback.showContainer.SetActive(true);
			var fullscreen = overlay.fullscreenWindow = Add<FullscreenWindowController>(overlay.gameObject, "FullscreenWindow");
			Fullscreen<NameOrLogin>("nameOrLogin");
			overlay.battleReport = Fullscreen<BattleReport>("battleReport", r => {
				r.attackerUnits = Child(r.gameObject, "attackerUnits");
				r.defenderUnits = Child(r.gameObject, "defenderUnits");
			});
			overlay.sectorLiberation = Fullscreen<SectorLiberation>("sectorLiberation");
			overlay.groupWarResult = Fullscreen<GroupWarResult>("groupWarResult");
			fullscreen.gameObject.SetActive(false);
			ui._content = Add<ContentController>(ui.gameObject, "Content");
			window = ui._content.window = Add<Window>(ui._content.gameObject, "Window");
			window.content.SetActive(true);
			window.gameObject.SetActive(false);
			Add<TransferWaresAni>(root, "TransferWaresAni").gameObject.AddComponent<CanvasGroup>();
			Add<UnityEngine.EventSystems.EventSystem>(root, "EventSystem");
			game = Add<GameController>(root, "GameController", "Untagged", true, g => {
				g.town = Town(g.gameObject);
				g.map = Map(g.gameObject);
				g.npc = Add<NpcTownController>(g.gameObject, "Npc", "Untagged", false, n => {
					n.cameraController = ViewCamera<NpcTownCameraController>(n.gameObject);
					n.battleController = Add<NpcBattleController>(n.gameObject, "Battle", "Untagged", true, b => {
						b.unitNpcPrefabs = Units("NpcUnit");
						Battle(b, n, out b.battlePlay, out b.battleStart);
					});
				});
				g.challenge = Add<ChallengeTownController>(g.gameObject, "Challenge", "Untagged", false, c => {
					c.cameraController = ViewCamera<ChallengeTownCameraController>(c.gameObject);
					c.battleController = Add<ChallengeBattleController>(c.gameObject, "Battle", "Untagged", true, b => {
						b.unitNpcPrefabs = Units("NpcUnit");
						Battle(b, c, out b.battlePlay, out b.battleStart);
					});
				});
				g.groupWar = Add<GroupWarTownController>(g.gameObject, "GroupWar", "Untagged", false, w => {
					w.cameraController = ViewCamera<GroupWarTownCameraController>(w.gameObject);
					w.battleController = Add<GroupWarBattleController>(w.gameObject, "Battle", "Untagged", true, b => Battle(b, w, out b.battlePlay, out b.battleStart));
				});
				g.battle = Add<BattleController>(g.gameObject, "Battle", "Untagged", true, b => {
					b.townBattle = g.town.battleController;
					b.npcBattle = g.npc.battleController;
					b.challengeBattle = g.challenge.battleController;
					b.groupWarBattle = g.groupWar.battleController;
				});
				g.views = new AView[] { g.town, g.map, g.npc, g.challenge, g.groupWar };
				g.chatOverlay = Add<ChatOverlay>(g.gameObject, "ChatOverlay");
				g.chatOverlay.messageScroller = Scroller<ChatMessageScroller, ChatWindowMessage>(g.chatOverlay.gameObject);
				// The chat window's list is several rows high, as the editor lays it out, so older messages show above the newest.
				g.chatOverlay.messageScroller.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 600);
			});
			BattlePages();
			AccountPages();
			TownPages();
			BattleReportPages();
			GroupPages();
			SocialPages();
			ShopPages();
			OutpostPages();
			Prefabs(root);
			root.SetActive(true);
		}

		static partial void AccountPages();
		static partial void TownPages();
		static partial void BattleReportPages();
		static partial void GroupPages();
		static partial void SocialPages();
		static partial void ShopPages();
		static partial void OutpostPages();

		/// <summary>Blank art: each sprite list a few named sprites, the other lists empty.</summary>
		static void Resources(GameObject root) {
			Add<ResourceHolder>(root, "Resources", "Untagged", true, h => {
				foreach (var f in h.GetType().GetFields().Where(f => f.FieldType.IsArray))
					f.SetValue(h, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				foreach (var f in h.GetType().GetFields().Where(f => f.FieldType == typeof(Sprite[])
					&& h.GetType().GetField(f.Name + "Named")?.FieldType != typeof(ResourceHolder.Bundle<string, Sprite>)))
					f.SetValue(h, Enumerable.Range(0, 6).Select(i => Sprite(i.ToString())).ToArray());
			});
		}

		public static Sprite Sprite(string name) {
			return new Sprite { name = name };
		}

		/// <summary>Blank sound: a source a name of Sound, AmbientSound and MusicTrack, each playing a blank clip; the mixer of their volumes.</summary>
		static void Sounds(GameObject root) {
			Add<SoundController>(root, "Audio", "Untagged", true, s => {
				s.soundSources = Sources<Sound>(s.gameObject, false);
				s.ambientSources = Sources<AmbientSound>(s.gameObject, true);
				s.musicSources = Sources<MusicTrack>(s.gameObject, true);
				s.soundSource = s.soundSources[0];
				s.ambientSource = s.ambientSources[0];
				s.musicSource = s.musicSources[0];
				s.master = new AudioMixer { name = "Master" };
			});
		}

		/// <summary>A source a name of T's sounds, named by it as T.Play finds it; its clip half a second long or looped.</summary>
		static AudioSource[] Sources<T>(GameObject sound, bool loop) {
			var holder = Child(sound, typeof(T).Name);
			return typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (string)typeof(T).GetField("name").GetValue(f.GetValue(null)))
				.Select(name => Add<AudioSource>(holder, name, "Untagged", true, a => {
					a.clip = new AudioClip { name = name, length = 0.5f };
					a.loop = loop;
				})).ToArray();
		}

		// ---- The battles' pages: a unit for a slot of the battle start or the town's defense, a sector's details.

		static void BattlePages() {
			UnitButtons(Page<BattleStartUnitPage>("battleStartUnit"), Models.con.battleUnits);
			UnitButtons(Page<BattleDefenseUnitPage>("battleDefenseUnit"), Models.con.defenseUnits);
			var unitImage = Prefab<Image>("UnitImage").gameObject.AddComponent<UnitImage>().gameObject;
			Page<SectorDetailsPage>("sectorDetails", p => p._unitPrefab = unitImage);
			var groupWarSector = Page<GroupWarSectorDetailsPage>("groupWarSectorDetails", p => p.unitPrefab = unitImage);
			groupWarSector.startBattle.gameObject.AddComponent<CanvasGroup>();
			Click(groupWarSector.startBattle, groupWarSector.OnStartBattle);
		}

		/// <summary>A button a unit of the page's class, named by its type.</summary>
		static void UnitButtons(BattleUnitPage page, Constants.Unit[] units) {
			page.unitContainer = Child(page.gameObject, "Units").transform;
			foreach (var unit in Listed(units))
				Add<Button>(page.unitContainer.gameObject, unit.type);
			Changed(page.sliderNum, page.OnSliderChanged);
			Changed(page.inputNum, page.OnInputValueChanged);
			Click(Add<Button>(page.gameObject, "Submit"), page.OnSubmitClick);
		}

		static BoosterController Boosters(GameObject bar, bool defense) {
			return Add<BoosterController>(bar, "Boosters", "Untagged", true, b => {
				b.defense = defense;
				b.buttons = Enumerable.Range(0, 4).Select(i => Add<BoosterButtonController>(b.gameObject, "Booster " + i)).ToArray();
			});
		}

		// ---- The town: its camera and battle, a building a type of con.buildings, a decoration, the ambience, the traffic.

		static TownController Town(GameObject parent) {
			return Add<TownController>(parent, "Town", "Untagged", true, t => {
				t.cameraController = ViewCamera<TownCameraController>(t.gameObject, c => c.boundingBox = Bounds(c.gameObject));
				t.battleController = Add<TownBattleController>(t.gameObject, "Battle", "Untagged", true, b => {
					var ui = Battle(b, t, out b.battlePlay, out b.battleStart);
					b.battleDefense = Add<BattleDefenseController>(b.gameObject, "Defense", "Untagged", false, d => {
						d.battleController = b;
						d.booster = defenseBoosters;
						d.transform.position = new Vector3(-16, 0, 202); // where the defense's camera looks
						d.positions = Slots<DefensePositionController>(d.gameObject, 1);
						d.unitUiDefenderPrefab = ui;
						d.ownNamePlate = NamePlate(d.gameObject);
					});
				});
				int i = 0;
				t.buildingList = Listed(Models.con.buildings?.Keys).Where(InTown).Select(type => Add<BuildingController>(t.gameObject, type, type, true, b => {
					b._renderers = new Renderer[0];
					b.transform.position = new Vector3(i % 5 * 4 - 8, i++ / 5 * 4, 20);
					Add<Transform>(Child(b.gameObject, "Model"), "Collider", "building").gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
					b.waresIcon = Add<WaresIcon>(b.gameObject, "WaresIcon", "waresIcon", false, w => {
						w.buildingType = type;
						w.transform.position = b.transform.position + new Vector3(0, 1.6f, 0);
						w.gameObject.AddComponent<BoxCollider>();
					});
				})).ToArray();
				t.townDecorations = Listed(Models.con.townDecorations?.Keys).OrderBy(id => id).Select(id =>
					Add<DecorationController>(t.gameObject, "Decoration " + id, "decoration", true, d => {
						d.decorationID = id;
						d.transform.position = new Vector3(id * 4 - 8, -4, 20);
						d.gameObject.AddComponent<BoxCollider>();
						d.waresIcon = Add<DecorationWaresIcon>(d.gameObject, "WaresIcon", "decorationWaresIcon", false, w => {
							w.decorationController = d;
							w.transform.position = d.transform.position + new Vector3(0, 1.6f, 0);
							w.gameObject.AddComponent<BoxCollider>();
						});
						d.visitIcon = Add<VisitIcon>(d.gameObject, "VisitIcon", "visitIcon", false, v => {
							v.decorationController = d;
							v.transform.position = d.transform.position + new Vector3(0, 1.6f, 0);
							v.gameObject.AddComponent<BoxCollider>();
						}).gameObject;
					})).ToArray();
				Add<MuteDuringVisitTown>(t.gameObject, "Ambience", "Untagged", true, a => a.audioSouce = a.gameObject.AddComponent<AudioSource>());
				Add<TrafficController>(t.gameObject, "Traffic", "Untagged", true, c => {
					c.minTime = 1;
					c.maxTime = 3;
					c.cars = new[] { Prefab<CarController>("Car", car => { car.minSpeed = 2; car.maxSpeed = 4; }).gameObject };
					c.spawnPoints = new[] { Point(c.gameObject, "Spawn 0", -12).transform, Point(c.gameObject, "Spawn 1", -16).transform };
				});
				SpecialEvents(t.gameObject);
			});
		}

		// ---- The world map: its camera, the group war region, a region with two sectors.

		static MapController Map(GameObject parent) {
			return Add<MapController>(parent, "Map", "Untagged", false, m => {
				m.camera = ViewCamera<MapCameraController>(m.gameObject, c => {
					c.boundingBox = Bounds(c.gameObject);
					c.map = m;
				});
				Transports(m);
				m.groupWarRegion = Add<GroupWarRegionController>(m.gameObject, "GroupWar", "Untagged", true, g => {
					g.region = Add<Region>(g.gameObject, "Mesh", "groupWarRegion", true, r => {
						r.transform.position = new Vector3(-6, 2.4f, 10);
						r.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
					});
					g.sectors = Sectors<GroupWarSectorController>(g.gameObject, -6, "groupWarSector");
				});
				m.happeningRegion = Add<HappeningRegionController>(m.gameObject, "Happening", "Untagged", true, h => h.region = MapRegion(h.gameObject, "happeningRegion", -0.9f));
				m.challengeRegion = Add<ChallengeRegionController>(m.gameObject, "Challenge", "Untagged", true, c => c.region = MapRegion(c.gameObject, "challengeRegion", 0.9f));
				m.regions = new[] {
					Add<RegionController>(m.gameObject, "Region", "Untagged", true, r => {
						r.regionID = 1;
						r.region = Add<Region>(r.gameObject, "Mesh", "region", true, g => {
							g.transform.position = new Vector3(6, 2.4f, 10);
							g.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
						});
						r.sectors = Sectors<drataVio.map.Sector>(r.gameObject, 6, "sector");
					})
				};
			});
		}

		/// <summary>A region's mesh in view above or below the map's region, tagged as a tap on it finds it.</summary>
		static Region MapRegion(GameObject parent, string tag, float y) {
			return Add<Region>(parent, "Mesh", tag, true, r => {
				r.transform.position = new Vector3(0, y, 10);
				r.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.1f);
			});
		}

		/// <summary>Two hidden sectors of a region, either side of x, as the map's mesh holds them.</summary>
		static T[] Sectors<T>(GameObject region, float x, string tag) where T : drataVio.map.Sector {
			return new[] { -1, 1 }.Select(d => Add<T>(region, "Sector " + d, tag, false, s => {
				s.transform.position = new Vector3(x + d, 2.4f, 10);
				s.gameObject.AddComponent<BoxCollider>();
				s.mesh = s.gameObject.AddComponent<MeshRenderer>();
				s.mesh.material = new Material((Shader)null) { name = "mapsektor (Instance)" };
			})).ToArray();
		}

		/// <summary>A view's camera, the main camera while its view is shown.</summary>
		static T ViewCamera<T>(GameObject view, Action<T> set = null) where T : ACameraController {
			return Add<T>(view, "Camera", "Untagged", true, c => {
				c.camera = c.gameObject.AddComponent<Camera>();
				c.camera.tag = "MainCamera";
				set?.Invoke(c);
			});
		}

		/// <summary>A camera's bounds, on the layer raycasts ignore.</summary>
		static BoxCollider Bounds(GameObject camera) {
			var bounds = Add<BoxCollider>(camera, "Bounds");
			bounds.gameObject.layer = 2;
			bounds.size = new Vector3(100, 100, 100);
			return bounds;
		}

		// ---- A view's battle, where its battle camera looks: units and spawn points, its start and play parts; returns their unit ui.

		static UnitUiController Battle(ABattleController b, AView view, out BattlePlayController play, out BattleStartController start) {
			b.view = view;
			b.transform.position = view is NpcTownController ? new Vector3(28, 0, 197) : new Vector3(-27, 0, 168);
			b.unitPrefabs = Units("Unit");
			b.unitsContainer = Child(b.gameObject, "Units");
			b.attackerSpawnPoint = Point(b.gameObject, "AttackerSpawn", -10);
			b.defenderSpawnPoint = Point(b.gameObject, "DefenderSpawn", 10);
			var ui = UnitUi();
			play = Add<BattlePlayController>(b.gameObject, "Play", "Untagged", false, p => {
				p.battleController = b;
				p.attackerStages = Stages(p.gameObject, -1);
				p.defenderStages = Stages(p.gameObject, 1);
				p.unitUiAttackerPrefab = p.unitUiDefenderPrefab = ui;
				p.attackerSpawnPoint = b.attackerSpawnPoint.transform;
				p.defenderSpawnPoint = b.defenderSpawnPoint.transform;
				p.ownNamePlate = NamePlate(p.gameObject);
				p.opponentNamePlate = NamePlate(p.gameObject);
			});
			Click(Add<Button>(play.gameObject, "Close"), play.OnCloseClick);
			start = Add<BattleStartController>(b.gameObject, "Start", "Untagged", false, s => {
				s.battleController = b;
				s.booster = attackBoosters;
				s.attackerPositions = Slots<StartPositionController>(s.gameObject, -1);
				s.defenderPositions = Slots<PositionController>(s.gameObject, 1);
				s.unitUiAttackerPrefab = s.unitUiDefenderPrefab = ui;
				s.ownNamePlate = NamePlate(s.gameObject);
				s.opponentNamePlate = NamePlate(s.gameObject);
			});
			return ui;
		}

		/// <summary>A unit prefab a unit type, its animator holding the states the program plays.</summary>
		static GameObject[] Units(string name) {
			return Listed(Models.con.battleUnits).Select(u => Add<UnitController>(prefabs, name + " " + u.type, "Untagged", true, c => {
				c.animator = c.gameObject.AddComponent<Animator>();
				c.animator.AddState("shooting", 2.03f, new UnitShootStateMachine());
				c.animator.AddState("dead", 1f, new UnitDeadStateMachine());
				c.animator.AddState("running", 0.5f);
				c.navMeshAgent = c.gameObject.AddComponent<NavMeshAgent>();
				c.navMeshAgent.speed = 10;
				c.navMeshAgent.stoppingDistance = 0.1f;
			}).gameObject).ToArray();
		}

		static UnitUiController UnitUi() {
			return Add<UnitUiController>(prefabs, "UnitUi", "Untagged", true, u =>
				u.damagePrefab = Add<UnitUiDamage>(prefabs, "Damage", "Untagged", true, d => d.gameObject.AddComponent<CanvasGroup>()).gameObject);
		}

		static BattlePartyOverlayController NamePlate(GameObject parent) {
			return Add<BattlePartyOverlayController>(parent, "NamePlate", "Untagged", true, n => {
				n.boosterContainer = Child(n.gameObject, "Boosters").transform;
				for (int i = 0; i < 4; i++)
					Add<Image>(n.boosterContainer.gameObject, "Booster " + i);
			});
		}

		/// <summary>Six slots in a row at the side's x (-1 attacker, 1 defender), further out each stage; a tap finds one by its flat collider.</summary>
		static T[] Slots<T>(GameObject parent, float x) where T : PositionController {
			return Enumerable.Range(0, 6).Select(i => Add<T>(parent, "Position " + x + " " + i, "battlePosition", true, p => {
				p.transform.localPosition = new Vector3(x, 0, i);
				p.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 0, 1);
			})).ToArray();
		}

		static BattlePlayController.PositionStages Stages(GameObject parent, float side) {
			return new BattlePlayController.PositionStages {
				stage0 = Slots<PositionController>(parent, side),
				stage1 = Slots<PositionController>(parent, side * 2),
				stage2 = Slots<PositionController>(parent, side * 3)
			};
		}

		static GameObject Point(GameObject parent, string name, float x) {
			var point = Child(parent, name);
			point.transform.localPosition = new Vector3(x, 0, 0);
			return point;
		}

		// ---- The ways of building: objects, pages, windows, prefabs, scrollers, and the events the editor wires.

		/// <summary>A hidden window page, tagged as Window.Show finds it.</summary>
		public static T Page<T>(string tag, Action<T> set = null) where T : Component {
			return Add(window.content, tag, tag, false, set);
		}

		/// <summary>A hidden fullscreen window, tagged as ShowFullscreen finds it.</summary>
		public static T Fullscreen<T>(string tag, Action<T> set = null) where T : Component {
			return Add(overlay.fullscreenWindow.gameObject, tag, tag, false, set);
		}

		/// <summary>A scroll view whose content is the scroller, with rows copied from one of TRow.</summary>
		public static TScroller Scroller<TScroller, TRow>(GameObject parent) where TScroller : Component where TRow : Component {
			var scroller = Add<TScroller>(Add<ScrollRect>(parent, "Scroll View").gameObject, "Content");
			scroller.GetComponent<InfiniteScroll>().itemBase = Add<TRow>(scroller.gameObject, "Row").GetComponent<RectTransform>();
			return scroller;
		}

		/// <summary>A list of the models (types, IDs), empty where the reply brought none (a blocked player's start): the scene's objects don't wait for them.</summary>
		static System.Collections.Generic.IEnumerable<T> Listed<T>(System.Collections.Generic.IEnumerable<T> list) {
			return list ?? Enumerable.Empty<T>();
		}

		/// <summary>A tap on the button runs the handler, as the editor wires a Button's onClick.</summary>
		public static void Click(Button button, UnityAction handler) {
			button.onClick.AddListener(handler);
		}

		public static void Changed(Slider slider, UnityAction handler) {
			slider.onValueChanged.AddListener(v => handler());
		}

		public static void Changed(InputField input, UnityAction handler) {
			input.onValueChanged.AddListener(v => handler());
		}

		static GameObject _prefabs;
		/// <summary>Made again for a scene built after the engine's reset (tests) destroyed it.</summary>
		static GameObject prefabs => _prefabs ? _prefabs : _prefabs = Prefabs();

		static GameObject Prefabs() {
			var holder = Root("Prefabs");
			UnityEngine.Object.DontDestroyOnLoad(holder);
			return holder;
		}

		/// <summary>A prefab as Unity keeps it: outside the scene, inactive, instantiated by the program.</summary>
		public static T Prefab<T>(string name, Action<T> set = null) where T : Component {
			return Add(prefabs, name, "Untagged", true, set);
		}

		/// <summary>Each prefab field (…Prefab) that the scene or its prefabs leave unset gets a prefab of its type.</summary>
		static void Prefabs(GameObject root) {
			foreach (var holder in new[] { root, prefabs })
				foreach (var component in holder.GetComponentsInChildren<Component>(true))
					foreach (var field in component.GetType().GetFields().Where(f => f.Name.EndsWith("Prefab") && f.GetValue(component) == null
						&& typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract))
						field.SetValue(component, Add(field.FieldType, prefabs, field.FieldType.Name, 0));
		}

		static GameObject Root(string name) {
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		static GameObject Child(GameObject parent, string name, bool active = true) {
			var go = new GameObject(name);
			go.SetActive(active);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// <summary>A child object with the component; its unset object fields get objects of their own.</summary>
		public static T Add<T>(GameObject parent, string name) where T : Component {
			return (T)Add(typeof(T), parent, name, 0);
		}

		/// <summary>A child object, tagged and shown or hidden, with the component, set by the caller before its fields are filled.</summary>
		public static T Add<T>(GameObject parent, string name, string tag, bool active = true, Action<T> set = null) where T : Component {
			var go = Child(parent, name, false);
			go.tag = tag;
			var component = go.GetComponent<T>() ?? go.AddComponent<T>();
			Selectable(component);
			set?.Invoke(component);
			foreach (var added in go.GetComponents<Component>())
				FillFields(added, 0);
			go.SetActive(active);
			return component;
		}

		static Component Add(Type type, GameObject parent, string name, int depth) {
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			Selectable(go.AddComponent(type));
			foreach (var added in go.GetComponents<Component>())
				FillFields(added, depth);
			return go.GetComponent(type);
		}

		/// <summary>As Unity's UI menu makes them: a button drawn by its own image, a slider with a fill image.</summary>
		static void Selectable(Component component) {
			if (component is Selectable selectable && !selectable.targetGraphic)
				selectable.targetGraphic = component.GetComponent<Image>() ?? component.gameObject.AddComponent<Image>();
			if (component is Slider slider && !slider.fillRect)
				slider.fillRect = Add(typeof(Image), component.gameObject, "Fill", 3).GetComponent<RectTransform>();
		}

		/// <summary>
		/// The links a scene holds: each unset GameObject or component field gets a child object with
		/// that component, down to a few levels; plain objects and the program's own components start
		/// hidden, as the scene keeps its panels, windows and views until the program shows them. Prefabs, arrays and
		/// abstract types stay unset.
		/// </summary>
		static void FillFields(Component component, int depth) {
			if (component is Logo logo && !logo.button)
				logo.button = ButtonOn(logo); // on the logo's own object, which its GetImage leaves shown
			if (depth >= 3)
				return;
			foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				var type = field.FieldType;
				if (field.GetValue(component) as UnityEngine.Object || field.Name.EndsWith("Prefab") || type.IsAbstract
					|| !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
					continue;
				var child = Add(type == typeof(GameObject) ? typeof(Transform) : type, component.gameObject, field.Name, depth + 1);
				if (type == typeof(GameObject) || type.Assembly == typeof(App).Assembly)
					child.gameObject.SetActive(false);
				field.SetValue(component, type == typeof(GameObject) ? child.gameObject : (object)child);
			}
		}
	}
}
