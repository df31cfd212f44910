/*
 * A battlefield slot that holds at most one unit model and places its UnitController through the
 * shared ABattleController. SetData must run first, because the other methods use the stored
 * battle controller. SetUnit spawns or reuses a controller and moves it here, RemoveUnit destroys
 * it, and MoveUnitTo hands the model and its controller to another slot.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using drataVio.core.actions;
using drataVio.core;
using drataVio;
using drataVio.models.profiles;

namespace battle
{
    public class PositionController : MonoBehaviour
    {

        protected ABattleController _battleController;

        protected BattlePartyType _type;
        protected Constants.UnitPosition _position;

        public BattleUnitModel unitModel
        {
            get;
            private set;
        }

        public Constants.UnitPosition con
        {
            get
            {
                return _position;
            }
        }

        public virtual void SetData(ABattleController battleController, BattlePartyType type, Constants.UnitPosition position)
        {
            _battleController = battleController;
            _type = type;
            _position = position;
        }

        public virtual UnitController SetUnit(ABattleController.UnitPrefabType type, BattleUnitModel _unitModel, bool runToPosition = true)
        {
            // The previous unit's controller is destroyed first. If it has the same type as the
            // new model, AddUnit then spawns a fresh controller.
            if (unitModel != null)
            {
                RemoveUnit();
            }

            unitModel = _unitModel;

            var unitController = _battleController.AddUnit(type, unitModel);
            unitController.SetData(this);

            if (runToPosition)
            {
                unitController.RunToPosition(transform.position);
            }
            else
            {
                unitController.SetWorldPosition(transform.position);
            }

            return unitController;
        }

        public virtual void RemoveUnit()
        {
            if (unitModel == null)
            {
                return;
            }

            _battleController.RemoveUnit(unitModel);
            unitModel = null;
        }

        public virtual UnitController MoveUnitTo(PositionController newPosition)
        {
            // An empty slot, or a unit with no amount left, returns null and stays where it is.
            if (unitModel == null || unitModel.amount <= 0)
            {
                return null;
            }

            // Assigns the target slot's model directly instead of calling SetUnit, so the existing
            // controller moves instead of being respawned. Any model already in the target is
            // replaced without RemoveUnit.
            newPosition.unitModel = unitModel;

            var unitController = GetUnit();
            unitController.ChangePosition(newPosition, true);

            unitModel = null;
            return unitController;
        }

        public UnitController GetUnit()
        {
            return unitModel == null ? null : _battleController.GetUnit(unitModel);
        }
    }
}
