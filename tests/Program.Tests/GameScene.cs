// To be dropped once no test builds its own scene.
using System;
using System.Linq;
using System.Reflection;
using battle;
using battle.defense;
using battle.play;
using battle.start;
using drataVio.core;
using drataVio.core.actions;
using drataVio.map;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.town;
using GameServer;
using Newtonsoft.Json.Linq;
using prefabs;
using scene;
using scene.transitions;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// The Game scene's town, battle and map objects as the scene holds them. Every object field
	/// left unset gets an object of its own; what the program looks up by tag, by array or by
	/// position, and the prefabs it copies, are placed here.
	/// </summary>
	sealed class GameScene
	{
		public readonly GameObject root = new GameObject("Game"), prefabs = new GameObject("Prefabs");
		public GameController game;
		public TownController town;
		public TownBattleController battle;
		public NpcTownController npc;
		public ChallengeTownController challenge;
		public GroupWarTownController groupWar;
		public MapController map;
		public BoosterController attackBoosters, defenseBoosters;
		public BattleReport report;
		public BuildingController main, factory;
		public DecorationController decoration;
		public RegionController region;

		public GameScene()
		{
			root.SetActive(false);
			prefabs.SetActive(false);
			Resources();
			Add<UiController>(root, "UI", true, "Untagged", ui =>
			{
				ui._headUpDisplay = Add<HeadUpDisplayController>(ui.gameObject, "HUD", true, "Untagged", hud =>
				{
					attackBoosters = Boosters(hud.battleStart = Child(hud.gameObject, "battleStart", false), false);
					defenseBoosters = Boosters(hud.battleDefence = Child(hud.gameObject, "battleDefence", false), true);
				});
				ui._overlay = Add<OverlayController>(ui.gameObject, "Overlay", true, "Untagged", overlay =>
					overlay.fullscreenWindow = Add<FullscreenWindowController>(overlay.gameObject, "Fullscreen", false, "Untagged", fullscreen =>
					{
						report = overlay.battleReport = Add<BattleReport>(fullscreen.gameObject, "battleReport", false, "battleReport");
						Add<NameOrLogin>(fullscreen.gameObject, "nameOrLogin", false, "nameOrLogin");
					}));
				ui._content = Add<ContentController>(ui.gameObject, "Content", true, "Untagged", content =>
					content.window = Add<Window>(content.gameObject, "Window", false, "Untagged", window =>
					{
						window.content = Child(window.gameObject, "Pages");
						Add<BattleStartUnitPage>(window.content, "battleStartUnit", false, "battleStartUnit", p => UnitButtons(p, Models.con.battleUnits));
						Add<BattleDefenseUnitPage>(window.content, "battleDefenseUnit", false, "battleDefenseUnit", p => UnitButtons(p, Models.con.defenseUnits));
						var unitImage = Add<Image>(prefabs, "UnitImage").gameObject.AddComponent<UnitImage>().gameObject;
						Add<SectorDetailsPage>(window.content, "sectorDetails", false, "sectorDetails", p => p._unitPrefab = unitImage);
						Add<GroupWarSectorDetailsPage>(window.content, "groupWarSectorDetails", false, "groupWarSectorDetails", p => p.unitPrefab = unitImage)
							.startBattle.gameObject.AddComponent<CanvasGroup>();
					}));
			});
			Add<TransferWaresAni>(root, "TransferWaresAni");
			Add<UnityEngine.EventSystems.EventSystem>(root, "EventSystem");

			game = Add<GameController>(root, "GameController", true, "Untagged", g =>
			{
				g.town = Town(g.gameObject);
				g.map = Map(g.gameObject);
				g.npc = npc = Add<NpcTownController>(g.gameObject, "Npc", false, "Untagged", n =>
				{
					n.cameraController = ViewCamera<NpcTownCameraController>(n.gameObject);
					n.battleController = Add<NpcBattleController>(n.gameObject, "Battle", true, "Untagged", b =>
					{
						b.unitNpcPrefabs = Units("NpcUnit");
						Views(b, n, out b.battlePlay, out b.battleStart);
					});
				});
				g.challenge = challenge = Add<ChallengeTownController>(g.gameObject, "Challenge", false, "Untagged", c =>
				{
					c.cameraController = ViewCamera<ChallengeTownCameraController>(c.gameObject);
					c.battleController = Add<ChallengeBattleController>(c.gameObject, "Battle", true, "Untagged", b =>
					{
						b.unitNpcPrefabs = Units("NpcUnit");
						Views(b, c, out b.battlePlay, out b.battleStart);
					});
				});
				g.groupWar = groupWar = Add<GroupWarTownController>(g.gameObject, "GroupWar", false, "Untagged", w =>
				{
					w.cameraController = ViewCamera<GroupWarTownCameraController>(w.gameObject);
					w.battleController = Add<GroupWarBattleController>(w.gameObject, "Battle", true, "Untagged", b => Views(b, w, out b.battlePlay, out b.battleStart));
				});
				g.battle = Add<BattleController>(g.gameObject, "Battle", true, "Untagged", b =>
				{
					b.townBattle = battle;
					b.npcBattle = npc.battleController;
					b.challengeBattle = challenge.battleController;
					b.groupWarBattle = groupWar.battleController;
				});
				g.views = new AView[] { g.town, g.map, g.npc, g.challenge, g.groupWar };
				g.chatOverlay = Add<ChatOverlay>(g.gameObject, "ChatOverlay", false, "Untagged", c =>
					c.messageScroller = Add<ChatMessageScroller>(Add<ScrollRect>(c.gameObject, "Scroll").gameObject, "Content", true, "Untagged",
						m => m.GetComponent<InfiniteScroll>().itemBase = (RectTransform)Add<ChatWindowMessage>(m.gameObject, "Row").transform));
			});
		}

		public GameScene Build()
		{
			root.SetActive(true);
			town.SetActive(true);
			EngineLoop.Frame();
			return this;
		}

		/// <summary>Empty art, but the rank sprites and the member states Constants looks up.</summary>
		void Resources()
		{
			Add<ResourceHolder>(root, "Resources", true, "Untagged", h =>
			{
				foreach (var f in h.GetType().GetFields().Where(f => f.FieldType.IsArray))
					f.SetValue(h, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				h.ranks = new[] { Sprite("0"), Sprite("1") };
				h.groupMemberStatus = new[] { Sprite("a"), Sprite("b"), Sprite("c") };
			});
		}

		static Sprite Sprite(string name)
		{
			var sprite = UnityEngine.Sprite.Create(null, new Rect(), Vector2.zero);
			sprite.name = name;
			return sprite;
		}

		BoosterController Boosters(GameObject bar, bool defense)
		{
			return Add<BoosterController>(bar, "Boosters", true, "Untagged", b =>
			{
				b.defense = defense;
				b.buttons = Enumerable.Range(0, 4).Select(i => Add<BoosterButtonController>(b.gameObject, "Booster " + i)).ToArray();
			});
		}

		/// <summary>A button a unit of the page's class, named by its type.</summary>
		static void UnitButtons(BattleUnitPage page, Constants.Unit[] units)
		{
			page.unitContainer = Child(page.gameObject, "Units").transform;
			foreach (var unit in units)
				Add<Button>(page.unitContainer.gameObject, unit.type).gameObject.AddComponent<Image>();
		}

		TownController Town(GameObject parent)
		{
			return town = Add<TownController>(parent, "Town", false, "Untagged", t =>
			{
				t.cameraController = ViewCamera<TownCameraController>(t.gameObject, c => c.boundingBox = Bounds(c.gameObject));
				battle = t.battleController = Add<TownBattleController>(t.gameObject, "Battle", true, "Untagged", b =>
				{
					var ui = Views(b, t, out b.battlePlay, out b.battleStart);
					b.battleDefense = Add<BattleDefenseController>(b.gameObject, "Defense", false, "Untagged", d =>
					{
						d.battleController = b;
						d.booster = defenseBoosters;
						d.positions = Slots<DefensePositionController>(d.gameObject, 1);
						d.unitUiDefenderPrefab = ui;
						d.ownNamePlate = NamePlate(d.gameObject);
					});
				});
				main = Add<BuildingController>(t.gameObject, "main", true, "main", b => b._renderers = new Renderer[0]);
				factory = Add<BuildingController>(t.gameObject, "factory", true, "factory", b =>
				{
					b._renderers = new Renderer[0];
					b.waresIcon = Add<WaresIcon>(b.gameObject, "WaresIcon", false, "waresIcon", w => w.buildingType = "factory");
				});
				t.buildingList = new[] { main, factory, Add<BuildingController>(t.gameObject, "oil", true, "oil", b => {
					b._renderers = new Renderer[0];
					b.waresIcon = Add<WaresIcon>(b.gameObject, "WaresIcon", false, "waresIcon", w => w.buildingType = "oil"); }) };
				decoration = Add<DecorationController>(t.gameObject, "Decoration", true, "Untagged", d =>
				{
					d.decorationID = 1;
					d.waresIcon = Add<DecorationWaresIcon>(d.gameObject, "WaresIcon", false, "decorationWaresIcon", w => w.decorationController = d);
				});
				t.townDecorations = new[] { decoration };
				Add<MuteDuringVisitTown>(t.gameObject, "Ambience", true, "Untagged", a => a.audioSouce = a.gameObject.AddComponent<AudioSource>());
			});
		}

		MapController Map(GameObject parent)
		{
			return map = Add<MapController>(parent, "Map", false, "Untagged", m =>
			{
				m.camera = ViewCamera<MapCameraController>(m.gameObject, c => c.boundingBox = Bounds(c.gameObject));
				m.camera.camera.tag = "MainCamera";
				Host.Scenes.Transports(m);
				m.groupWarRegion = Add<GroupWarRegionController>(m.gameObject, "GroupWar", true, "Untagged", g =>
				{
					g.region = Add<Region>(g.gameObject, "Mesh", true, "groupWarRegion", r =>
					{
						r.transform.position = new Vector3(-6, 2.4f, 10);
						r.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
					});
					g.sectors = Sectors<GroupWarSectorController>(g.gameObject, -6, "groupWarSector");
				});
				region = Add<RegionController>(m.gameObject, "Region", true, "Untagged", r =>
				{
					r.regionID = 1;
					r.region = Add<Region>(r.gameObject, "Mesh", true, "region", g => g.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f));
					r.sectors = Sectors<drataVio.map.Sector>(r.gameObject, 6, "sector");
				});
				m.regions = new[] { region };
			});
		}

		/// <summary>Two hidden sectors of a region, either side of x, as the map's mesh holds them.</summary>
		static T[] Sectors<T>(GameObject region, float x, string tag) where T : drataVio.map.Sector
		{
			return new[] { -1, 1 }.Select(d => Add<T>(region, "Sector " + d, false, tag, s =>
			{
				s.transform.position = new Vector3(x + d, 2.4f, 10);
				s.gameObject.AddComponent<BoxCollider>();
				s.mesh = s.gameObject.AddComponent<MeshRenderer>();
				s.mesh.material = new Material((Shader)null) { name = "mapsektor (Instance)" };
			})).ToArray();
		}

		/// <summary>A view's camera.</summary>
		static T ViewCamera<T>(GameObject view, Action<T> set = null) where T : ACameraController
		{
			return Add<T>(view, "Camera", true, "Untagged", c =>
			{
				c.camera = c.gameObject.AddComponent<Camera>();
				set?.Invoke(c);
			});
		}

		/// <summary>A camera's bounds, on the layer raycasts ignore.</summary>
		static BoxCollider Bounds(GameObject camera)
		{
			var bounds = Add<BoxCollider>(camera, "Bounds");
			bounds.gameObject.layer = 2;
			bounds.size = new Vector3(100, 100, 100);
			return bounds;
		}

		/// <summary>A battle controller's units and spawn points, its play and start views; returns their unit ui.</summary>
		UnitUiController Views(ABattleController b, AView view, out BattlePlayController play, out BattleStartController start)
		{
			b.view = view;
			b.unitPrefabs = Units("Unit");
			b.attackerSpawnPoint = Point(b.gameObject, "AttackerSpawn", -10);
			b.defenderSpawnPoint = Point(b.gameObject, "DefenderSpawn", 10);
			var ui = UnitUi();
			play = Add<BattlePlayController>(b.gameObject, "Play", false, "Untagged", p =>
			{
				p.battleController = b;
				p.attackerStages = Stages(p.gameObject, -1);
				p.defenderStages = Stages(p.gameObject, 1);
				p.unitUiAttackerPrefab = p.unitUiDefenderPrefab = ui;
				p.attackerSpawnPoint = b.attackerSpawnPoint.transform;
				p.defenderSpawnPoint = b.defenderSpawnPoint.transform;
				p.ownNamePlate = NamePlate(p.gameObject);
				p.opponentNamePlate = NamePlate(p.gameObject);
			});
			start = Add<BattleStartController>(b.gameObject, "Start", false, "Untagged", s =>
			{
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
		GameObject[] Units(string name)
		{
			return Models.con.battleUnits.Select(u => Add<UnitController>(prefabs, name + " " + u.type, true, "Untagged", c =>
			{
				c.animator = c.gameObject.AddComponent<Animator>();
				c.animator.AddState("shooting", 2.03f, new UnitShootStateMachine());
				c.animator.AddState("dead", 1f, new UnitDeadStateMachine());
				c.animator.AddState("running", 0.5f);
				c.navMeshAgent = c.gameObject.AddComponent<NavMeshAgent>();
				c.navMeshAgent.speed = 10;
				c.navMeshAgent.stoppingDistance = 0.1f;
			}).gameObject).ToArray();
		}

		UnitUiController UnitUi()
		{
			return Add<UnitUiController>(prefabs, "UnitUi", true, "Untagged", u =>
				u.damagePrefab = Add<UnitUiDamage>(prefabs, "Damage", true, "Untagged", d => d.gameObject.AddComponent<CanvasGroup>()).gameObject);
		}

		BattlePartyOverlayController NamePlate(GameObject parent)
		{
			return Add<BattlePartyOverlayController>(parent, "NamePlate", true, "Untagged", n =>
			{
				n.boosterContainer = Child(n.gameObject, "Boosters").transform;
				for (int i = 0; i < 4; i++)
					Add<Image>(n.boosterContainer.gameObject, "Booster " + i);
			});
		}

		/// <summary>Six slots in a row at the side's x (-1 attacker, 1 defender), further out each stage.</summary>
		static T[] Slots<T>(GameObject parent, float x) where T : PositionController
		{
			return Enumerable.Range(0, 6).Select(i => Add<T>(parent, "Position " + x + " " + i, true, "battlePosition",
				p => p.transform.position = new Vector3(x, 0, i))).ToArray();
		}

		static BattlePlayController.PositionStages Stages(GameObject parent, float side)
		{
			return new BattlePlayController.PositionStages
			{
				stage0 = Slots<PositionController>(parent, side),
				stage1 = Slots<PositionController>(parent, side * 2),
				stage2 = Slots<PositionController>(parent, side * 3)
			};
		}

		static GameObject Point(GameObject parent, string name, float x)
		{
			var point = Child(parent, name);
			point.transform.position = new Vector3(x, 0, 0);
			return point;
		}

		public static GameObject Child(GameObject parent, string name, bool active = true)
		{
			var go = new GameObject(name);
			go.SetActive(active);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// <summary>A child with the component, set by the caller, then filled.</summary>
		public static T Add<T>(GameObject parent, string name, bool active = true, string tag = "Untagged", Action<T> set = null) where T : Component
		{
			var go = Child(parent, name, active);
			go.tag = tag;
			var component = go.GetComponent<T>() ?? go.AddComponent<T>();
			set?.Invoke(component);
			Fill(component);
			return component;
		}

		/// <summary>
		/// Each unset object field gets a child with that component, down to a few levels; the
		/// program's own components start hidden, as the scene keeps them until they are shown.
		/// </summary>
		public static void Fill(Component component, int depth = 0)
		{
			if (depth >= 3)
				return;
			foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				var type = field.FieldType;
				if (field.GetValue(component) as UnityEngine.Object || type.IsAbstract
					|| !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
					continue;
				var go = Child(component.gameObject, field.Name);
				var added = type == typeof(GameObject) ? go.transform : go.AddComponent(type);
				if (type.Assembly == typeof(Models).Assembly)
					go.SetActive(false);
				Fill(added, depth + 1);
				field.SetValue(component, type == typeof(GameObject) ? go : (object)added);
			}
		}
	}
}
