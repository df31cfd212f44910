/*
 * Replays a battle from the server's turn list as an animated scene. SetData stores the battle
 * result, places attacker and defender units on the first of three position stages, and fills the
 * name plates. It then turns each raw turn into per-unit shot sequences and starts one BattlePlay
 * coroutine. That coroutine plays the turns in order and moves both sides to the next stage as
 * turns pass. Afterwards it waits for the server end time and a winner before opening the battle
 * report. A matching BattleReportEvent can replace the stored battle mid-play, and the final
 * winner wait depends on that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using drataVio;
using drataVio.core.actions;
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.profiles;
using prefabs;
using scene.audio;
using scene.transitions;
using scene.ui;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace battle.play
{
	public class BattlePlayController : MonoBehaviour
	{
		/// <summary>
		/// Length of one shot in seconds. Each shot animation, the pause between one unit's shots
		/// and each turn's length are built from it.
		/// </summary>
		public const float BATTLE_SUBTURN_SEC = 2.5f;

		public ABattleController battleController;
		public Transform attackerSpawnPoint;
		public Transform defenderSpawnPoint;

		public PositionStages attackerStages;
		public PositionStages defenderStages;

		public UnitUiController unitUiAttackerPrefab;
		public UnitUiController unitUiDefenderPrefab;

		public BattlePartyOverlayController opponentNamePlate;
		public BattlePartyOverlayController ownNamePlate;

		private GetBattleInfo.Result _battle;
		private BattlePlay _battlePlay;

		private bool _isAttacker;
		private bool _isLiveBattle;

		/// <summary>
		/// Keyed by the unit type's index in Models.con.battleUnits (defenseUnits for the defender
		/// dictionary). Turn data names its shooters and targets by these same indexes.
		/// </summary>
		private readonly Dictionary<int, UnitController> _attackerUnits = new Dictionary<int, UnitController>();
		private readonly Dictionary<int, UnitController> _defenderUnits = new Dictionary<int, UnitController>();

		#region Helper Classes

		/// <summary>
		/// Three parallel arrays of positions for one side. The arrays must have matching lengths,
		/// because Switch and SetData walk them by a shared index.
		/// </summary>
		[Serializable]
		public class PositionStages
		{
			public PositionController[] stage0;
			public PositionController[] stage1;
			public PositionController[] stage2;

			/// <summary>
			/// Changed only by Switch and reset to 0 by Clear. The play coroutine reads the
			/// attacker's value to decide when both sides advance.
			/// </summary>
			public int currentStageIndex { get; private set; }

			public PositionController[] Current()
			{
				return GetByIndex(currentStageIndex);
			}

			/// <summary>
			/// Throws if any stage array is unassigned or the index is outside 0..2, so a bad
			/// inspector setup fails on first use.
			/// </summary>
			private PositionController[] GetByIndex(int stageIndex)
			{
				if (stage0 == null || stage1 == null || stage2 == null)
				{
					throw new InvalidOperationException("not all stages are set - stage0 = " + stage0 + ", stage1 = " + stage1 + ", stage2 = " + stage2);
				}

				switch (stageIndex)
				{
					case 0:
						return stage0;
					case 1:
						return stage1;
					case 2:
						return stage2;
					default:
						throw new InvalidOperationException("stage index has to be between (inclusive) 0 and 2");
				}
			}

			/// <summary>
			/// Moves each unit from slot i of the current stage to slot i of the target stage and
			/// starts it running. Empty slots return null and are skipped. The index is updated
			/// only after every move.
			/// </summary>
			public void Switch(int stageIndex)
			{
				var currentStage = Current();
				var nextStage = GetByIndex(stageIndex);
				for (var i = 0; i < currentStage.Length; i++)
				{
					var current = currentStage[i];
					var next = nextStage[i];

					var unit = current.MoveUnitTo(next);
					if (unit == null) continue;
					unit.RunToCurrentPosition();
				}

				currentStageIndex = stageIndex;
			}

			/// <summary>
			/// Gives slot i of all three stages the same configured position entry. positions must
			/// hold at least as many entries as stage0, or the indexer throws.
			/// </summary>
			public void SetData(ABattleController battleController, BattlePartyType type, List<Constants.UnitPosition> positions)
			{
				for (var i = 0; i < stage0.Length; i++)
				{
					stage0[i].SetData(battleController, type, positions[i]);
					stage1[i].SetData(battleController, type, positions[i]);
					stage2[i].SetData(battleController, type, positions[i]);
				}
			}

			/// <summary>
			/// Resets to stage 0 without moving anything, then empties every slot of all three
			/// stages, so a following SetData starts from stage 0.
			/// </summary>
			public void Clear()
			{
				currentStageIndex = 0;
				var stages = new List<PositionController[]>();
				stages.Add(stage0);
				stages.Add(stage1);
				stages.Add(stage2);

				foreach (var stage in stages)
				{
					foreach (var position in stage)
					{
						position.RemoveUnit();
					}
				}
			}
		}

		/// <summary>
		/// Holds the ordered turns of one replay and runs them in a single coroutine started on the
		/// controller.
		/// </summary>
		private class BattlePlay
		{
			public enum STATE
			{
				STOP,
				PLAYING,
				DONE
			}

			private int _currentIndex;
			private BattleTurn _current;

			private readonly List<BattleTurn> _battleTurns = new List<BattleTurn>();

			public BattlePlay()
			{
				state = STATE.STOP;
			}

			public STATE state { get; private set; }

			public void AddTurn(BattleTurn battleTurn)
			{
				_battleTurns.Add(battleTurn);
			}

			/// <summary>
			/// An out-of-range index is ignored, and playback resumes from the stored index, which
			/// is 0 for a fresh instance.
			/// </summary>
			public void Play(BattlePlayController controller, int index = 0)
			{
				if (index >= 0 && index < _battleTurns.Count)
				{
					_currentIndex = index;
				}

				state = STATE.PLAYING;
				controller.StartCoroutine(Run(controller));
			}

			/// <summary>
			/// Waits one second and lets the units finish walking in. For each turn it starts every
			/// unit's shot sequence, waits the turn's length, may advance the stages, and waits
			/// until no unit on the current stages is running. After the last turn it waits for
			/// shooting to stop, marks DONE, then waits for the end time and a winner before
			/// opening the report.
			/// </summary>
			public IEnumerator Run(BattlePlayController controller)
			{
				if (!IsPlaying())
					yield return null;

				yield return new WaitForSeconds(1);

				// wait until units finished starting
				while (controller.attackerStages.Current().Any(e => e.unitModel != null && e.GetUnit().running))
				{
					yield return new WaitForSeconds(.1f);
				}

				while (controller.defenderStages.Current().Any(e => e.unitModel != null && e.GetUnit().running))
				{
					yield return new WaitForSeconds(.1f);
				}

				while (_currentIndex < _battleTurns.Count)
				{
					_current = _battleTurns[_currentIndex++];

					_current.StartAttackerCoroutines(controller);
					_current.StartDefenderCoroutines(controller);

					// Turn length is the longest shot sequence in the turn times
					// BATTLE_SUBTURN_SEC, so every shot of this turn has been started before the
					// stages move.
					yield return new WaitForSeconds(_current.GetTurnSec());

					// switch position stages
					if (_currentIndex < _battleTurns.Count &&
						controller.attackerStages.currentStageIndex < 2 &&
						controller.attackerStages.currentStageIndex * _battleTurns.Count / 3 < _currentIndex)
					{
						// Stages advance while turns remain and currentStageIndex * turnCount / 3
						// (integer division) is below the number of turns played. With 9 turns,
						// stage 0 gives 0, so stage 1 follows turn 1. Stage 1 gives 3, so stage 2
						// follows turn 4, and stage 2 never advances. The defender moves first;
						// after half a second the camera pans and the attacker follows.
						var nextStageIndex = controller.attackerStages.currentStageIndex + 1;

						controller.defenderStages.Switch(nextStageIndex);
						yield return new WaitForSeconds(0.5f);

						if (nextStageIndex == 1)
						{
							controller.battleController.PanCameraToMiddle();
						}
						else if (nextStageIndex == 2)
						{
							controller.battleController.PanCameraToEnd();
						}

						controller.attackerStages.Switch(nextStageIndex);
					}

					// wait until units finished shoot and walking
					var currentStage = controller.attackerStages.Current();
					while (currentStage.Any(e => e.unitModel != null && e.GetUnit().running))
					{
						yield return new WaitForSeconds(.1f);
					}
					
					currentStage = controller.defenderStages.Current();
					while (currentStage.Any(e => e.unitModel != null && e.GetUnit().running))
					{
						yield return new WaitForSeconds(.1f);
					}
				}

				// wait until units finished their shooting
				while (controller.attackerStages.Current().Any(e => e.unitModel != null && e.GetUnit().shooting) ||
						controller.defenderStages.Current().Any(e => e.unitModel != null && e.GetUnit().shooting))
				{
					yield return new WaitForSeconds(.1f);
				}

				// Shots started late in the last turn can still be in flight after its wait. DONE
				// is therefore set only once every shooter on both current stages has stopped.
				state = STATE.DONE;

				yield return new WaitForSeconds(3);

				// Holds the result screen back until server time passes the battle's end time, so
				// a live battle is not reported early.
				while (controller._battle.dtEnd > App.ServerNow)
				{
					yield return new WaitForSeconds(.1f);
				}

				// re-fetch the battle
				if (controller._battle.winner == "none")
				{
					// The stored battle is replaced only in SetData and OnBattleReportEvent, so
					// this loop ends once a report for the same battle carries a winner.
					// OnFinishBattlePlay throws if there is none.
					new Refresh().Run();
					while (controller._battle.winner == "none")
					{
						yield return new WaitForSeconds(.1f);
					}
				}

				controller.OnFinishBattlePlay();
				controller.battleController.PanCameraToStart();
			}

			public bool IsPlaying()
			{
				return state == STATE.PLAYING;
			}
		}

		/// <summary>
		/// One turn's shots, grouped per shooting unit. Each group runs in its own coroutine, so
		/// units fire in parallel while each unit's own shots run one after another.
		/// </summary>
		private class BattleTurn
		{
			private readonly List<List<BattleRoundAtomicPlay>> _attackerPlays = new List<List<BattleRoundAtomicPlay>>();
			private readonly List<List<BattleRoundAtomicPlay>> _defenderPlays = new List<List<BattleRoundAtomicPlay>>();

			public void AddAttackerPlay(List<BattleRoundAtomicPlay> play)
			{
				_attackerPlays.Add(play);
			}

			public void AddDefenderPlay(List<BattleRoundAtomicPlay> play)
			{
				_defenderPlays.Add(play);
			}

			public void StartAttackerCoroutines(BattlePlayController controller)
			{
				foreach (var play in _attackerPlays)
				{
					controller.StartCoroutine(UnitPlayCoroutine(controller, play));
				}
			}

			public void StartDefenderCoroutines(BattlePlayController controller)
			{
				foreach (var play in _defenderPlays)
				{
					controller.StartCoroutine(UnitPlayCoroutine(controller, play));
				}
			}

			/// <summary>
			/// Each atomic play returns its duration, so a unit with three targets fires at 0, 2.5
			/// and 5 seconds.
			/// </summary>
			private static IEnumerator UnitPlayCoroutine(BattlePlayController controller, List<BattleRoundAtomicPlay> subTurns)
			{
				foreach (var play in subTurns)
				{
					yield return new WaitForSeconds(play.Run(controller));
				}
			}

			/// <summary>
			/// Takes the longest single unit's shot list on either side. If one attacker has 3
			/// targets and every defender has 1, this returns 3, and GetTurnSec gives 7.5 seconds.
			/// </summary>
			public int GetActionCount()
			{
				var attackerCount = 0;
				foreach (var list in _attackerPlays)
				{
					attackerCount = Math.Max(attackerCount, list.Count());
				}

				var defenderCount = 0;
				foreach (var list in _defenderPlays)
				{
					defenderCount = Math.Max(defenderCount, list.Count());
				}

				return Math.Max(attackerCount, defenderCount);
			}

			public float GetTurnSec()
			{
				return BATTLE_SUBTURN_SEC * GetActionCount();
			}
		}

		private class BattleRoundAtomicPlay
		{
			private readonly UnitController _shooter;
			private readonly UnitController _target;
			private readonly int _damage;

			public BattleRoundAtomicPlay(UnitController shooter, UnitController target, int damage)
			{
				_shooter = shooter;
				_target = target;
				_damage = damage;
			}

			/// <summary>
			/// Starts the shot animation and defers damage to the callback passed to ShootAt. The
			/// value used as damage comes from the turn entry's kills field. Returns the animation
			/// length so the caller can pace the next shot.
			/// </summary>
			public float Run(BattlePlayController controller)
			{
				_shooter.ShootAt(_target, BATTLE_SUBTURN_SEC, delegate
				{
					// The damage source is the shooter type's entry in Models.con.units, looked up
					// by the shooter model's type.
					_target.model.ApplyDamage(Models.con.units[_shooter.model.type], _damage);
				});
				return BATTLE_SUBTURN_SEC;
			}
		}

		private sealed class MyTarget
		{
			public readonly int defenderID;
			public readonly int kills;

			public MyTarget(int defenderID, int kills)
			{
				this.defenderID = defenderID;
				this.kills = kills;
			}
		}

		private sealed class MyAttacker
		{
			public readonly int attackerID;
			public readonly List<MyTarget> targets = new List<MyTarget>();

			public MyAttacker(int attackerID)
			{
				this.attackerID = attackerID;
			}

			public void Add(MyTarget target)
			{
				targets.Add(target);
			}
		}

		/// <summary>
		/// Regroups one raw turn by shooter id. Attacker and defender entries go to separate
		/// dictionaries, so each shooter on a side gets one target list.
		/// </summary>
		private sealed class MyTurnStruct
		{
			private readonly Dictionary<int, MyAttacker> _attackers = new Dictionary<int, MyAttacker>();
			private readonly Dictionary<int, MyAttacker> _defenders = new Dictionary<int, MyAttacker>();

			public MyTurnStruct()
			{
			}

			public IEnumerable<MyAttacker> attackers { get { return _attackers.Values; } }
			public IEnumerable<MyAttacker> defenders { get { return _defenders.Values; } }

			/// <summary>
			/// raw must hold at least three values: shooter id, target id and kill count. A
			/// repeated shooter id adds to that shooter's existing target list.
			/// </summary>
			public void AddAttacker(int[] raw)
			{
				AddAttacker(raw[0], new MyTarget(raw[1], raw[2]));
			}

			private void AddAttacker(int attackerID, MyTarget target)
			{
				MyAttacker attacker;
				if (!_attackers.TryGetValue(attackerID, out attacker))
				{
					attacker = new MyAttacker(attackerID);
					_attackers.Add(attackerID, attacker);
				}

				attacker.Add(target);
			}

			public void AddDefender(int[] raw)
			{
				AddDefender(raw[0], new MyTarget(raw[1], raw[2]));
			}

			private void AddDefender(int attackerID, MyTarget target)
			{
				MyAttacker attacker;
				if (!_defenders.TryGetValue(attackerID, out attacker))
				{
					attacker = new MyAttacker(attackerID);
					_defenders.Add(attackerID, attacker);
				}

				attacker.Add(target);
			}
		}

		#endregion

		#region MonoBehaviour

		/// <summary>
		/// Paired with the unsubscribe in OnDisable, so a disabled controller no longer receives
		/// battle reports.
		/// </summary>
		private void OnEnable()
		{
			MusicTrack.BATTLE.Play();
			BattleReportEvent.On += OnBattleReportEvent;
		}

		private void OnDisable()
		{
			MusicTrack.DEFAULT.Play();
			BattleReportEvent.On -= OnBattleReportEvent;
		}

		/// <summary>
		/// Replaces the stored battle only when the battle id matches; reports for other battles
		/// are ignored. This replacement is what lets the winner wait in BattlePlay.Run end.
		/// </summary>
		private void OnBattleReportEvent(BattleReportEvent e)
		{
			if (_battle.battleID == e.battle.battleID)
			{
				_battle = e.battle;
			}
		}

		#endregion

		/// <summary>
		/// Stops the running replay before removing units, so no coroutine acts on emptied
		/// positions.
		/// </summary>
		public void Clear()
		{
			StopAllCoroutines();
			defenderStages.Clear();
			attackerStages.Clear();
			_attackerUnits.Clear();
			_defenderUnits.Clear();
		}

		/// <summary>
		/// A battle counts as live if it has no winner yet or its end time is still ahead of server
		/// time. This flag later decides whether the report discards its feedback entry.
		/// </summary>
		public void SetData(GetBattleInfo.Result battle)
		{
			_battle = battle;
			var attacker = _battle.attacker as IUserProfile;
			_isAttacker = attacker != null && attacker.userID == Models.user.userID;
			_isLiveBattle = _battle.winner == "none" || _battle.dtEnd > App.ServerNow;

			// Any previous replay is stopped before a new BattlePlay replaces it, so two
			// coroutines never drive the same stages.
			StopAllCoroutines();
			_battlePlay = new BattlePlay();

			ShowScreenPlay();
		}

		/// <summary>
		/// SetupBattlePlay looks up shooters and targets in the unit dictionaries that the two
		/// setup methods fill, so it must run after them.
		/// </summary>
		private void ShowScreenPlay()
		{
			SetupAttacker();
			SetupDefender();
			SetupOverlayUi();
			SetupBattlePlay();

			_battlePlay.Play(this);
		}

		private void SetupAttacker()
		{
			var type = _isAttacker ? BattlePartyType.OWN : BattlePartyType.OPPONENT;
			var unitPrefabType = battleController.GetUnitPrefabType(_battle.attacker);
			attackerStages.Clear();
			attackerStages.SetData(battleController, type, Models.con.battlePositions);

			var currentPosition = attackerStages.Current();
			// Each entry maps a unit type key to a slot index in the current stage. Types without
			// a start amount are skipped and get no unit.
			foreach (var entry in _battle.battle.attacker.positions)
			{
				int startUnitAmount;
				if (!_battle.battle.attacker.startUnits.TryGetValue(entry.Key, out startUnitAmount)) continue;
				var position = currentPosition[entry.Value];

				var unitModel = new BattleUnitModel(type, entry.Key, startUnitAmount);
				var unitController = position.SetUnit(unitPrefabType, unitModel, true);
				unitController.SetSkin(_battle.battle.attacker.unitSkin);

				// Cleared first so that only the handler below reacts when the unit reaches a
				// slot. That handler turns the unit toward the first non-dead unit of the other
				// side, unless it is already rotating.
				unitController.ClearOnDestinationReached();
				unitController.OnDestinationReached += delegate
				{
					if (unitController.rotating) return;
					var closest = _defenderUnits
						.Values
						.FirstOrDefault(u => !u.dead);
					if (closest != null)
					{
						var lookVector = closest.transform.position - unitController.transform.position;
						unitController.SetRotation(Quaternion.LookRotation(lookVector));
					}
				};

				unitController.RotateUiToCamera(battleController.view.GetCamera());
				if (!unitController.running && !unitController.IsOnTargetPosition())
				{
					unitController.SetRotationToTargetPosition();
					unitController.RunToCurrentPosition();
				}

				var displayUi = unitController.SetDisplayUi(unitUiAttackerPrefab);
				// Finished battles show full unit info; battles without a winner show the small
				// form.
				if (_battle.winner != "none")
				{
					displayUi.ShowFullInfo();
				}
				else
				{
					displayUi.ShowSmallInfo();
				}
				displayUi.ShowAmount();
				displayUi.SetData(unitModel);
				displayUi.SetUnitBonus(_battle.battle.attacker.unitBonus);

				// FindIndex returns -1 for an unknown type, and Add throws if two entries map to
				// the same index.
				var typeIndex = Array.FindIndex(Models.con.battleUnits, element => element.type == entry.Key);
				_attackerUnits.Add(typeIndex, unitController);
			}
		}

		/// <summary>
		/// Mirrors SetupAttacker using the defender data, defense positions and defenseUnits
		/// indexes, with the own/opponent party types swapped.
		/// </summary>
		private void SetupDefender()
		{
			var type = _isAttacker ? BattlePartyType.OPPONENT : BattlePartyType.OWN;
			var unitPrefabType = battleController.GetUnitPrefabType(_battle.defender);
			defenderStages.Clear();
			defenderStages.SetData(battleController, type, Models.con.defensePositions);

			var currentPosition = defenderStages.Current();
			foreach (var entry in _battle.battle.defender.positions)
			{
				int startUnitAmount;
				if (!_battle.battle.defender.startUnits.TryGetValue(entry.Key, out startUnitAmount)) continue;
				var position = currentPosition[entry.Value];

				var unitModel = new BattleUnitModel(type, entry.Key, startUnitAmount);
				var unitController = position.SetUnit(unitPrefabType, unitModel, true);
				unitController.SetSkin(_battle.battle.defender.unitSkin);

				unitController.ClearOnDestinationReached();
				unitController.OnDestinationReached += delegate
				{
					if (unitController.rotating) return;
					var closest = _attackerUnits
						.Values
						.FirstOrDefault(u => !u.dead);
					if (closest != null)
					{
						var lookVector = closest.transform.position - unitController.transform.position;
						unitController.SetRotation(Quaternion.LookRotation(lookVector));
					}
				};

				unitController.RotateUiToCamera(battleController.view.GetCamera());
				if (!unitController.running && !unitController.IsOnTargetPosition())
				{
					unitController.SetRotationToTargetPosition();
					unitController.RunToCurrentPosition();
				}

				var displayUi = unitController.SetDisplayUi(unitUiDefenderPrefab);
				if (_battle.winner != "none")
				{
					displayUi.ShowFullInfo();
				}
				else
				{
					displayUi.ShowSmallInfo();
				}
				displayUi.ShowAmount();
				displayUi.SetData(unitModel);
				displayUi.SetUnitBonus(_battle.battle.defender.unitBonus);

				var typeIndex = Array.FindIndex(Models.con.defenseUnits, element => element.type == entry.Key);
				_defenderUnits.Add(typeIndex, unitController);
			}
		}

		/// <summary>
		/// Reads the units from the filled slots of the current stage, so it must run after both
		/// sides are placed. The attacker's data goes to ownNamePlate regardless of which side the
		/// user is on.
		/// </summary>
		private void SetupOverlayUi()
		{
			var ownUnits = attackerStages
				.Current()
				.Where(e => e.unitModel != null)
				.Select(e => e.GetUnit())
				.ToList();

			var enemyUnits = defenderStages
				.Current()
				.Where(e => e.unitModel != null)
				.Select(e => e.GetUnit())
				.ToList();

			ownNamePlate.SetData(_battle.attacker, ownUnits, true, _battle.battle.attacker.boosters);
			opponentNamePlate.SetData(_battle.defender, enemyUnits, false, _battle.battle.defender.boosters);
		}

		/// <summary>
		/// Works in two passes: first each raw turn is grouped by shooter, then each group becomes
		/// a list of atomic plays. Ids are looked up directly in the unit dictionaries, so an id
		/// with no placed unit throws KeyNotFoundException.
		/// </summary>
		private void SetupBattlePlay()
		{
			var battleTurnInternals = new List<MyTurnStruct>();
			foreach (var raw in _battle.battle.turns)
			{
				var turnStruct = new MyTurnStruct();
				foreach (var attacker in raw.a)
				{
					turnStruct.AddAttacker(attacker);
				}
				foreach (var defender in raw.d)
				{
					turnStruct.AddDefender(defender);
				}

				battleTurnInternals.Add(turnStruct);
			}

			foreach (var turnStruct in battleTurnInternals)
			{
				var turn = new BattleTurn();

				foreach (var attacker in turnStruct.attackers)
				{
					var sourceUnit = _attackerUnits[attacker.attackerID];
					var actions = new List<BattleRoundAtomicPlay>();

					foreach (var target in attacker.targets)
					{
						var targetUnit = _defenderUnits[target.defenderID];
						actions.Add(new BattleRoundAtomicPlay(sourceUnit, targetUnit, target.kills));
					}

					turn.AddAttackerPlay(actions);
				}

				foreach (var defender in turnStruct.defenders)
				{
					var sourceUnit = _defenderUnits[defender.attackerID];
					var actions = new List<BattleRoundAtomicPlay>();

					foreach (var target in defender.targets)
					{
						// Defender shots target attacker units, found through the same target id
						// field.
						var targetUnit = _attackerUnits[target.defenderID];
						actions.Add(new BattleRoundAtomicPlay(sourceUnit, targetUnit, target.kills));
					}

					turn.AddDefenderPlay(actions);
				}

				_battlePlay.AddTurn(turn);
			}
		}

		/// <summary>
		/// Requires a known winner; BattlePlay.Run waits for one before calling this.
		/// </summary>
		private void OnFinishBattlePlay()
		{
			if (_battle.winner == "none")
			{
				throw new InvalidOperationException("no winner");
			}

			UiController.overlay.ShowFullscreen<BattleReport>("battleReport", delegate(BattleReport p)
			{
				p.Init(_battle, _isLiveBattle);
				p.SetCloseAction(Transitions.BackInstant);
				if (_isLiveBattle)
				{
					// For a live battle, the pending feedback report for this battle is discarded
					// once the report is shown here.
					UiController.overlay.feedback.DiscardBattleReport(_battle.battleID);
				}
			});
		}

		public void OnCloseClick()
		{
			_isLiveBattle = false;
			Transitions.BackInstant();
		}
	}
}
