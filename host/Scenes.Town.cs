// The Game scene's town pages: the building menu's pages (upgrade, recruit, training), the job queue, the money
// and ranks overviews, a decoration's visitors and wares, the build panel, and the HUD's main bar that opens them.
using System.Linq;
using drataVio.models;
using prefabs;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
	public static partial class Scenes {
		static partial void TownPages() {
			// The building menu (hud.buildingMenu) wires its own buttons when shown: upgrade, barracks,
			// defense, training, outpost, group.
			UpgradePage();
			RecruitPage("barracks", Models.con.battleUnits);
			var defense = RecruitPage("defense", Models.con.defenseUnits);
			Click(Add<Button>(defense.gameObject, "ChangeDefense"), defense.OnChangeDefenseClicked);
			TrainingWindow();
			NextList();
			Page<MoneyPage>("moneyOverview");
			RanksOverview();
			Visits();
			BuildPanel();
			MainBar();
		}

		// ---- A building's upgrade page; its hint opens the outpost that unlocks it.

		static void UpgradePage() {
			var page = Page<BuildingUpgradePage>("buildingUpgrade");
			page.requirementText.transform.SetParent(page.requirementContainer.transform, false);
			Click(page.btnUpgrade.button, page.OnUpgradeButtonClick);
			Click(ButtonOn(page.unlockHint.transform), page.OnUnlockHintClick);
		}

		// ---- A recruit page a unit class (its tag), with an image a unit of the class, named by its type.

		static RecruitUnitsPage RecruitPage(string tag, Constants.Unit[] units) {
			var page = Page<RecruitUnitsPage>(tag);
			foreach (var unit in Listed(units))
				Add<Image>(page.unitContainer.gameObject, unit.type);
			Changed(page.sliderNum, page.OnSliderChanged);
			Changed(page.inputNum, page.OnInputValueChanged);
			Click(page.btnRecruit.button, page.OnRecruitButtonClick);
			page.btnRecruit.gameObject.SetActive(true);
			return page;
		}

		// ---- Training: a card a unit type to pick, the picked unit's skills, their resets and saving.

		static void TrainingWindow() {
			var training = Fullscreen<Training>("training", t => t.skillManager = Add<SkillManager>(t.gameObject, "Skills", "Untagged", true, s => {
				s.unitDisplay = Add<UnitDisplay>(s.gameObject, "UnitDisplay", "Untagged", false,
					d => d.unit = Add<TrainingUnit>(d.gameObject, "Unit", "Untagged", true, u => u.parent = t));
				var cards = Child(t.gameObject, "Units");
				s.navigation = Listed(Models.con.units?.Keys).Select(type => Add<TrainingUnit>(cards, type, "Untagged", true, u => {
					u.type = type;
					u.parent = t;
				})).ToArray();
			}));
			var skills = training.skillManager;
			foreach (var card in skills.navigation)
				Click(ButtonOn(card), card.OnClick);
			Click(skills.powerUp, skills.OnPowerUp);
			Click(skills.powerDown, skills.OnPowerDown);
			Click(skills.healthUp, skills.OnHealthUp);
			Click(skills.healthDown, skills.OnHealthDown);
			Click(skills.medEvacUp, skills.OnMedEvacUp);
			Click(skills.medEvacDown, skills.OnMedEvacDown);
			Click(Add<Button>(skills.gameObject, "RevertAll"), skills.OnClickRevertAll);
			Click(Add<Button>(skills.gameObject, "RevertUnit"), skills.OnClickRevertUnit);
			Click(skills.resetAllButton.button, skills.OnClickResetAll);
			Click(skills.resetUnitButton.button, skills.OnClickResetUnit);
			Click(skills.saveButton, skills.OnClickSave);
		}

		// ---- The job queue: a row a running job, with its icon by class (building, units) and its finish button.

		static void NextList() {
			var item = Prefab<NextListItem>("NextListItem", i => i._nextListIcons = new[] { Sprite("building"), Sprite("units") });
			Click(item._buttonComplete, item.Complete);
			Page<NextListPage>("nextList", p => {
				p.itemPrefab = item;
				p.itemContainer = Add<GridLayoutGroup>(p.gameObject, "Items");
			});
		}

		// ---- The ranks overview: a row a rank of con.ranks, in two columns; the player's points and progress (in percent).

		static void RanksOverview() {
			var ranks = Page<RanksPage>("ranksOverview", p => p.rankPrefab = Prefab<RankItem>("RankItem", r => r.gameObject.AddComponent<Image>()).gameObject);
			ranks.leftCol.SetActive(true);
			ranks.rightCol.SetActive(true);
			ranks.progress.maxValue = 100;
		}

		// ---- A decoration's visitors, a row each, and the wares of a visited decoration.

		static void Visits() {
			var visitors = Page<VisitorsPage>("visitors", p => p.scroller = Scroller<VisitorsScroller, VisitorEntry>(p.gameObject));
			var row = visitors.scroller.GetComponent<InfiniteScroll>().itemBase.GetComponent<VisitorEntry>();
			Click(ButtonOn(row), row.OnButtonClicked);
			var ware = Prefab<VisitDecorationWare>("VisitDecorationWare");
			Click(ware.btnBuy.button, ware.OnBuyButtonClicked);
			ware.btnBuy.transform.SetParent(ware.buyWareContainer.transform, false);
			ware.btnBuy.gameObject.SetActive(true);
			Page<VisitDecorationPage>("visitDecoration", p => p.warePrefab = ware).container.SetActive(true);
		}

		// ---- The build panel: a tab and a page for buildings (a card a building) and decorations (a card a decoration).

		static void BuildPanel() {
			var build = overlay.build;
			Click(Add<Button>(build.gameObject, "Close"), build.Hide);
			foreach (var tag in new[] { "buildings", "decorations" })
				Click(Add<Button>(build.tabs.gameObject, tag, tag), () => overlay.ShowBuild(tag));
			var cards = Add<BuildPageItems>(build.pages.gameObject, "buildings", "buildings", false, p =>
				p.buildItems = Listed(Models.town?.buildings.Keys).Select(type => Add<BuildItem>(p.gameObject, type)).ToArray());
			foreach (var card in cards.buildItems) {
				Click(card.btnUpgrade.button, card.OnUpgradeButtonClick);
				Click(ButtonOn(card.lockPane.transform), card.OnLockPaneClick);
			}
			var decoration = Prefab<DecorationItem>("DecorationItem");
			Click(ButtonOn(decoration), decoration.OnClick);
			Add<DecorationPage>(build.pages.gameObject, "decorations", "decorations", false, p => p.prefab = decoration).container.SetActive(true);
		}

		// ---- The HUD's main bar: resources (a ware opens its outpost's sales, money its overview), rank (its overview), build, jobs.

		static void MainBar() {
			var resources = Add<ResourceBar>(hud.main, "ResourceBar");
			foreach (var (container, type) in new[] { (resources.oilContainer, "oil"), (resources.cobaltContainer, "cobalt"),
				(resources.goldContainer, "gold"), (resources.uraniumContainer, "uranium") })
				Click(ButtonOn(container.transform), () => resources.OnWareClicked(type));
			var content = window.GetComponentInParent<ContentController>();
			Click(Add<Button>(resources.gameObject, "Money"), () => content.ShowWindow("moneyOverview"));
			var rank = Add<RankBar>(hud.main, "RankBar");
			rank.slider.maxValue = 100; // the rank's progress in percent
			Click(ButtonOn(rank), () => content.ShowWindow("ranksOverview"));
			Click(Add<Button>(hud.main, "Build"), () => overlay.ShowBuild("buildings"));
			Click(Add<Button>(hud.main, "NextList"), () => content.ShowWindow("nextList"));
			Click(Add<Button>(hud.battleDefence, "RecruitDefense"), () => content.ShowWindow("defense"));
		}
	}
}
