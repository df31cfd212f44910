/*
 * Fills both sides of one group war. The own group's name comes from the group model and the
 * opponent's from the war. Each score is formatted with thousands separators, so 12345 reads
 * "12,345" in English. Each side's member entries are sorted by points, highest first. Each side
 * has its own pool, created from entryPrefab on the first Init, and each refill sits between Mark
 * and Trim.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;

namespace prefabs {
	/// <summary>
	/// Per member points, kills, losses and operations of both sides of one group war, best first.
	/// </summary>
	public class GroupWarDetails : MonoBehaviour {

		public Text myName;
		public Text myScore;
		public GameObject myMembers;

		public Text opponentName;
		public Text opponentScore;
		public GameObject opponentMembers;

		public GroupWarDetailsEntry entryPrefab;

		private GOPool<GroupWarDetailsEntry> _myPool;
		private GOPool<GroupWarDetailsEntry> _opponentPool;

		public void Init(GetGroupWarInfo.GroupWarInfo groupWar) {
			if (_myPool == null) {
				_myPool = GOPool.Create(entryPrefab);
				_opponentPool = GOPool.Create(entryPrefab);
			}

			myName.text = Models.group.GroupText();
			myScore.text = groupWar.points.ToString("N0");
			opponentName.text = groupWar.opponent.GroupText();
			opponentScore.text = groupWar.opponentPoints.ToString("N0");

			SetMembers(_myPool, myMembers, groupWar.members);
			SetMembers(_opponentPool, opponentMembers, groupWar.opponentMembers);
		}

		private static void SetMembers(GOPool<GroupWarDetailsEntry> pool, GameObject container, List<GetGroupWarInfo.GroupWarMemberStats> members) {
			pool.Mark();
			// OrderByDescending is stable, so members with equal points keep their incoming order.
			foreach (var stats in members.OrderByDescending(m => m.points)) {
				pool.AddTo(container).SetData(stats);
			}
			pool.Trim();
		}

		public void SetActive(bool activeSelf) {
			this.gameObject.SetActive(activeSelf);
		}
	}
}
