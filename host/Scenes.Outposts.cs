// The Game scene's outposts: the "outpost" page collection with a tab a trade ware, each tab's sections and the
// navigation between them; the map's transports (paths, trucks, path displays) that Map() places.
using System.Linq;
using drataVio.core;
using drataVio.map;
using drataVio.models;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
	public static partial class Scenes {
		/// <summary>The trade wares, in the order of the outpost tabs.</summary>
		static readonly string[] TRADE_WARES = { "oil", "uranium", "gold", "cobalt" };

		// ---- The outpost window: a tab a trade ware, the map's button to the first outpost; the HUD's button between the
		// town and the map, where the transports run.

		static partial void OutpostPages() {
			var outposts = Page<OutpostPages>("outpost", c => c.tabs = TRADE_WARES.Select(ware => new PageCollection.Tab {
				button = Add<TabButton>(c.gameObject, "Tab " + ware, "Untagged", true, b => ButtonOn(b)),
				page = OutpostPage(c.gameObject, ware),
				icon = Sprite(ware)
			}).ToArray());
			Click(Add<Button>(hud.map, "Outposts"), outposts.ShowFirstOutpost);
			Click(Add<Button>(hud.main, "Map"), () => game.ToggleMap());
		}

		/// <summary>A ware's tab, tagged "outpost.{ware}": its sections, shown one at a time, and the buttons between them.</summary>
		static OutpostPage OutpostPage(GameObject collection, string ware) {
			return Add<OutpostPage>(collection, ware, "outpost." + ware, false, p => {
				p.type = ware;
				p.revenueStats = Stats(p.gameObject, "Revenue");
				p.riskStats = Stats(p.gameObject, "Risk");
				p.transportStats = Stats(p.gameObject, "Speed");
				var buildings = Add<OutpostSectionBuildings>(p.gameObject, "Buildings", "Untagged", false, s => {
					s.production = OutpostBuilding(s.gameObject, "Production");
					s.storage = OutpostBuilding(s.gameObject, "Storage");
					s.transport = OutpostBuilding(s.gameObject, "Transport");
					s.shop = OutpostBuilding(s.gameObject, "Shop");
				});
				var transport = Add<OutpostSectionTransport>(p.gameObject, "Transport", "Untagged", false, s => s.parent = p);
				Click(transport.button, transport.OnButtonClick);
				var sell = Add<OutpostSectionSell>(p.gameObject, "Sell", "Untagged", false, s => {
					s.parent = p;
					s.resources = TRADE_WARES.Select(Sprite).ToArray();
				});
				Click(sell.btnSell, sell.OnSellButtonClick);
				var list = Add<OutpostSectionList>(p.gameObject, "List", "Untagged", false, s => {
					s.parent = p;
					s.transportScroller = Scroller<TransportScroller, TransportEntry>(s.gameObject);
				});
				Click(Add<Button>(list.gameObject, "Refresh"), list.transportScroller.Refresh);
				var hint = Add<OutpostSectionHint>(p.gameObject, "Hint", "Untagged", false, s => {
					s.parent = p;
					s.revenueStats = Stats(s.gameObject, "Revenue");
					s.riskStats = Stats(s.gameObject, "Risk");
					s.transportStats = Stats(s.gameObject, "Speed");
				});
				Click(hint.btnStart, hint.OnStartButtonClick);
				p.sections = new AOutpostSection[] { buildings, transport, sell, list, hint };
				p.navigations = new AOutpostSection[] { buildings, transport, sell, list }.Select(section => {
					var navigation = Add<OutpostNavigation>(p.gameObject, "Show " + section.name, "Untagged", true, n => {
						n.parent = p;
						n.target = section;
					});
					Click(ButtonOn(navigation), navigation.OnClick);
					return navigation;
				}).ToArray();
			});
		}

		/// <summary>A building's tile; a tap on its image or on its button upgrades, buys or finishes it.</summary>
		static OutpostBuilding OutpostBuilding(GameObject section, string name) {
			var building = Add<OutpostBuilding>(section, name, "Untagged");
			Click(building.outpostButton, building.OnOutpostBuildingClick);
			Click(building.btnUpgrade.button, building.OnOutpostBuildingClick);
			return building;
		}

		/// <summary>Five icons of a stat, lit by its value.</summary>
		static CanvasGroup[] Stats(GameObject parent, string name) {
			return Enumerable.Range(0, 5).Select(i => Add<CanvasGroup>(parent, name + " " + i)).ToArray();
		}

		/// <summary>A building of the town, not one of an outpost's (oilProduction, oilDepot, oilTransport), which stand at the outpost.</summary>
		static bool InTown(string type) {
			return !TRADE_WARES.Any(ware => type != ware && type.StartsWith(ware));
		}

		// ---- The map's transports: a path and its display an outpost (named by its ID), a truck loaded and empty a trade ware
		// (named by the ware), a tap on a truck opens its outpost's transport.

		public static void Transports(MapController map) {
			map.transportPaths = Listed(Models.con.outposts?.Keys).Select(id => Add<vTween>(map.gameObject, id.ToString(), "Untagged", true, v =>
				v.controlPoints = new[] { new Vector3(-1, -3, 10), new Vector3(0, -2, 10), new Vector3(6, 1, 10), new Vector3(7, 2, 10) })).ToArray();
			var displays = Child(map.gameObject, "Path displays");
			map.transportPathDisplay = Listed(Models.con.outposts?.Keys).Select(id => Child(displays, id.ToString(), false)).ToArray();
			map.transportIcons = Trucks(map, Child(map.gameObject, "Trucks"));
			map.transportIconsEmpty = Trucks(map, Child(map.gameObject, "Empty trucks"));
		}

		static GameObject[] Trucks(MapController map, GameObject parent) {
			return TRADE_WARES.Select(ware => {
				var truck = Add<Button>(parent, ware, "Untagged", false);
				Click(truck, () => map.OpenOutpost(ware));
				return truck.gameObject;
			}).ToArray();
		}
	}
}
