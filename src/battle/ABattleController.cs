/*
 * Keeps the battle scene's unit objects, one per unit type, and chooses which battle play view to
 * open for a battle. ABattleController spawns a unit from an NPC or player prefab array into
 * unitsContainer and indexes it by the model's type string. Callers can then look a unit up,
 * destroy it or clear them all, while subclasses supply camera panning and IsActive.
 * BattleController holds the four battle-mode controllers, fetches battle info by ID and fades to
 * the view state that matches the battle's kind.
 */
using System;
using System.Collections.Generic;
using drataVio;
using drataVio.models;
using UnityEngine;
using UnityEngine.SceneManagement;
using drataVio.core;
using drataVio.models.profiles;

namespace battle
{
    public abstract class ABattleController : MonoBehaviour
    {
        public enum UnitPrefabType { NPC, PLAYER }

        public scene.AView view;

        #region Units

        public GameObject unitsContainer;
        public GameObject[] unitPrefabs;
        public GameObject[] unitNpcPrefabs;

        /// <summary>
        /// Keyed by BattleUnitModel.type, so two models of the same type share one UnitController.
        /// </summary>
        Dictionary<string, UnitController> _units = new Dictionary<string, UnitController>();

        public GameObject attackerSpawnPoint;
        public GameObject defenderSpawnPoint;
        #endregion

        public abstract bool IsActive();

        public abstract void PanCameraToStart();
        public abstract void PanCameraToMiddle();
        public abstract void PanCameraToEnd();

        public UnitController GetUnit(BattleUnitModel unitModel)
        {
            UnitController unit;
            return _units.TryGetValue(unitModel.type, out unit) ? unit : null;
        }

        public UnitController AddUnit(UnitPrefabType type, BattleUnitModel unitModel)
        {
            UnitController unit;
            // An existing controller for this type is returned as is, with no new prefab and no
            // new position.
            if (_units.TryGetValue(unitModel.type, out unit))
            {
                return unit;
            }
            
            // Types found in the battle unit constants spawn at the attacker point. Otherwise the
            // index comes from the defense unit constants and the defender point is used. The same
            // index picks the prefab, so the prefab arrays must follow the order of those constant
            // arrays.
            int prefabIndex = Array.FindIndex(Models.con.battleUnits, e => e.type == unitModel.type);

            Vector3 spawnPoint = attackerSpawnPoint.transform.position;

            if (prefabIndex == -1)
            {
                prefabIndex = Array.FindIndex(Models.con.defenseUnits, e => e.type == unitModel.type);
                spawnPoint = defenderSpawnPoint.transform.position;
            }

            var prefab = (type == UnitPrefabType.NPC ? unitNpcPrefabs[prefabIndex] : unitPrefabs[prefabIndex]);

            unit = unitsContainer.AddInstance<UnitController>(prefab);
            // Spreads units diagonally by type index: index 0 shifts x and z by -0.16, index 2 by
            // 0, and index 4 by +0.16.
            unit.SetWorldPosition(new Vector3(spawnPoint.x + (prefabIndex - 2) * 0.08f, spawnPoint.y, spawnPoint.z + (prefabIndex - 2) * 0.08f));

            _units.Add(unitModel.type, unit);

            return unit;
        }

        public void RemoveUnit(BattleUnitModel unitModel)
        {
            UnitController unit;
            if (!_units.TryGetValue(unitModel.type, out unit))
            {
                return;
            }

            // Destroys the scene object and drops the entry, so a later AddUnit for this type
            // spawns a new one.
            UnityEngine.Object.Destroy(unit.gameObject);
            _units.Remove(unitModel.type);
        }

        public void RemoveAllUnits()
        {
            foreach (var unit in _units.Values)
            {
                UnityEngine.Object.Destroy(unit.gameObject);
            }

            _units.Clear();
        }

        public UnitPrefabType GetUnitPrefabType(IProfile profile)
        {
            return profile is NpcProfile ? UnitPrefabType.NPC : UnitPrefabType.PLAYER;
        }
    }
    public sealed class BattleController : MonoBehaviour
    {


        public TownBattleController townBattle;
        public NpcBattleController npcBattle;
        public ChallengeBattleController challengeBattle;
        public GroupWarBattleController groupWarBattle;

        public void ShowBattlePlay(int battleID)
        {
            new drataVio.core.actions.GetBattleInfo(battleID).Run(result =>
            {
                scene.transitions.Transitions.FadeTo(GetBattlePlay(result));
            });
        }

        public scene.IViewState GetBattlePlay(drataVio.core.actions.GetBattleInfo.Result result)
        {
            // The checks run in this order, so a result that matches several kinds takes the first
            // match, and one that matches none throws.
            if (result.IsChallenge())
                return new drataVio.town.ChallengeTownController.BattlePlayState(result);
            if (result.IsGroupWar())
                return new drataVio.town.GroupWarTownController.BattlePlayState(result);
            if (result.IsRevenge() || result.IsDuel())
                return new drataVio.town.TownController.BattlePlayState(result);
            if (result.IsTown())
                return new drataVio.town.NpcTownController.BattlePlayState(result);

            throw new InvalidOperationException("unkown battle play location for sectorID = " + result.sectorID);
        }

        public bool IsActive()
        {
            return townBattle.IsActive()
                || npcBattle.IsActive()
                || challengeBattle.IsActive()
                || groupWarBattle.IsActive();
        }
    }
}
