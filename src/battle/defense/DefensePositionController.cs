/*
 * Extends a battle position with a bonus plate that shows the slot's effect value while the slot
 * is empty. The plate is hidden while a unit occupies the slot and turned to face the camera when
 * the camera is ready. Clicks are forwarded to the owning defence controller.
 */
using drataVio.models;
using drataVio.models.profiles;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace battle.defense {
	public class DefensePositionController : PositionController
	{
		public GameObject bonusPlate;
		public Text bonusText;

	    private BattleDefenseController _controller;

	    //=========================================================
	    // <pubflic>
	    //=========================================================
		public void SetData(BattleDefenseController controller, BattlePartyType type, Constants.UnitPosition position)
		{
		    base.SetData(controller.battleController, type, position);

		    // Kept for click forwarding and for unsubscribing in OnDisable, which relies on this
		    // method having run first.
		    _controller = controller;

		    // Set bonus text
		    bonusPlate.SetActive(true);

		    // For example, an effectValue of 15 shows "+15%".
		    bonusText.text = "+" + position.effectValue + "%";

            controller.battleController.view.GetCamera().OnCameraReady += OnCameraReady;
		}

	    void OnDisable()
	    {
            
            _controller.battleController.view.GetCamera().OnCameraReady -= OnCameraReady;
        }

	    private void OnCameraReady(Camera camera)
	    {
	        bonusPlate.transform.rotation = camera.transform.rotation;
	    }

        public override UnitController SetUnit(ABattleController.UnitPrefabType type, BattleUnitModel _unitModel, bool runToPosition = false)
		{
		    UnitController unitController = base.SetUnit(type, _unitModel, runToPosition);
		    
		    bonusPlate.SetActive(false);

		    return unitController;
		}

		public override void RemoveUnit()
		{
		    base.RemoveUnit();
            
		    bonusPlate.SetActive(true);
		}

        public void OnClick()
        {
            _controller.OpenBattleDefenceUnitPage(this);
        }
	}
}
