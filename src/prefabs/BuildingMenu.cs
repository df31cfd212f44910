/*
 * Context menu for a selected town building. Show stores the type and sets the title with name and
 * level. It dims the info button when no upgrade can start, and shows only the action buttons that
 * fit the type. Button listeners and the town subscription are active between OnEnable and
 * OnDisable. Each town change re-runs Show for the stored type, so the title and info button stay
 * current.
 */
using drataVio.core;
using drataVio.models;
using drataVio.town;
using drataVio.tutorial;
using scene;
using scene.audio;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Building = drataVio.models.Town.Building;

namespace prefabs
{
    public class BuildingMenu : MonoBehaviour
    {
        public Text _textTitle;
        public Button _btnInfo;
        public Button _btnBarracks;
        public Button _btnDefense;
        public Button _btnTraining;
        public Button _btnOutpost;
        public Button _btnGroup;

        /// <summary>
        /// Type last passed to Show. It stays null until then, which keeps OnTownChanged from
        /// drawing the menu before any selection.
        /// </summary>
        private string _type;

        private void OnEnable()
        {
            Town.Changed += OnTownChanged;

            _btnInfo.onClick.AddListener(OnBuildingInfoClick);
            _btnBarracks.onClick.AddListener(OnBarracksClicked);
            _btnDefense.onClick.AddListener(OnDefenseClick);
            _btnTraining.onClick.AddListener(OnTrainingClicked);
            _btnOutpost.onClick.AddListener(OnOutpostClicked);
            _btnGroup.onClick.AddListener(OnGroupClick);
        }

        private void OnDisable()
        {
            Town.Changed -= OnTownChanged;

            _btnInfo.onClick.RemoveListener(OnBuildingInfoClick);
            _btnBarracks.onClick.RemoveListener(OnBarracksClicked);
            _btnDefense.onClick.RemoveListener(OnDefenseClick);
            _btnTraining.onClick.RemoveListener(OnTrainingClicked);
            _btnOutpost.onClick.RemoveListener(OnOutpostClicked);
            _btnGroup.onClick.RemoveListener(OnGroupClick);
        }

        /// <summary>
        /// Only done when chat was open before. We keep it open as then otherwise the button area has a displacement when the chat is open.
        /// </summary>
        public void AdjustPositionToOpenChat()
        {
            // Keeps x and sets y to -150; the closed-chat variant uses -375.
            transform.localPosition = new Vector3(transform.localPosition.x, -150);
        }

        public void AdjustPositionToClosedChat()
        {
            transform.localPosition = new Vector3(transform.localPosition.x, -375);
        }

        private void OnTownChanged(object sender, ChangedArgs<Town> args)
        {
            if (_type != null)
            {
                Show(_type);
            }
        }

        public void Show(string type)
        {
            _type = type;

            // The group tutorial step is added and shown on every Show for the radome, including
            // the redraws triggered by town changes.
            if (_type == "radome")
            {
                UiController.overlay.AddTutorialStep(Tutorial.GroupNoRadomeStep()).Show();
            }

            gameObject.SetActive(true);
            Building model = Models.town.buildings[type];
            // Title reads "<name> (<level word> <level>)".
            _textTitle.text = string.Format("{0} ({1} {2})", model.GetName(), Models.i18n.Get("level"),
                model.level);

            Color color = _btnInfo.image.color;
            // Info button is half transparent when MayUpgrade is false and opaque otherwise.
            color.a = Models.town.MayUpgrade(model) ? 1f : 0.5f;
            _btnInfo.image.color = color;

            _btnBarracks.SetActive(_type == "barracks");
            _btnDefense.SetActive(_type == "defense");
            _btnTraining.SetActive(_type == "training");
            // Outpost access is offered only for these four resource types, and the group button
            // only for the radome.
            _btnOutpost.SetActive(_type == "uranium" || _type == "gold" || _type == "oil" || _type == "cobalt");

            _btnGroup.SetActive(_type == "radome");
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnBuildingInfoClick()
        {
            // Opens the upgrade page and hands it the current type through the setup callback.
            Window.Show<BuildingUpgradePage>("buildingUpgrade", p => p.type = _type);
        }

        private void OnGroupClick()
        {
            UiController.overlay.ShowFullscreen("group");
        }

        private void OnBarracksClicked()
        {
            Window.Show("barracks");
        }

        private void OnDefenseClick()
        {
            Sound.WINDOW_OPEN.Play();
            // Plays the window sound and transitions the town into the battle defense state.
            scene.transitions.Transitions.PanTo(new TownController.BattleDefenseState(), null);
        }

        private void OnTrainingClicked()
        {
            UiController.overlay.ShowFullscreen("training");
        }

        private void OnOutpostClicked()
        {
            // Window name is built from the type, for example "outpost.gold".
            Window.Show("outpost." + _type);
        }
    }
}
