using UnityEngine;
using UnityEngine.UI;
using drataVio.models;

namespace battle.start
{
    /**
     * StartPositionController extends PositionController
     */
    public class StartPositionController : PositionController
    {
        /// <summary>
        /// Bonus plate showing this slot's effect, visible only while the slot is empty.
        /// </summary>
        public GameObject bonusPlate;
        public Text bonusText;
        private BattleStartController _controller;

        /**
         * @param controller BattleStartController
         * @param type       BattlePartyType
         * @param position   Constants.UnitPosition
         */
        public void SetData(BattleStartController controller, BattlePartyType type, Constants.UnitPosition position)
        {
            base.SetData(controller.battleController, type, position);

            _controller = controller;

            bonusPlate.SetActive(true);
            // For example, effectValue 15 shows "+15%".
            bonusText.text = "+" + position.effectValue + "%";
            // Unsubscribed in OnDisable once _controller is set here.
            controller.battleController.view.GetCamera().OnCameraReady += OnCameraReady;
        }

        private void OnDisable()
        {
            if (_controller == null) return;
            _controller.battleController.view.GetCamera().OnCameraReady -= OnCameraReady;
        }

        private void OnCameraReady(Camera camera)
        {
            // Turns the plate to match the camera, so its text faces the viewer.
            bonusPlate.transform.rotation = camera.transform.rotation;
        }

        /**
         * @param  type            ABattleController.UnitPrefabType
         * @param  unitModel       BattleUnitModel
         * @param  runToPosition   bool
         * @return UnitController
         */
        public override UnitController SetUnit(ABattleController.UnitPrefabType type, BattleUnitModel unitModel, bool runToPosition = false)
        {
            var unitController = base.SetUnit(type, unitModel, runToPosition);
            // Every squad placed here gets the player's current skin.
            unitController.SetSkin(Models.user.currentUnitSkin);

            bonusPlate.SetActive(false);

            return unitController;
        }

        /**
         * Removes the unit from the position.
         */
        public override void RemoveUnit()
        {
            base.RemoveUnit();

            bonusPlate.SetActive(true);
        }

        /**
         * Callback function for the mouse click event.
         * Opens the battle set panel.
         */
        public void OnClick()
        {
            _controller.OpenBattleStartUnitPage(this);
        }
    }
}
