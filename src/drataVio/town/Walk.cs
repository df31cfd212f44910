/*
 * Moves a rigidbody through the waypoints in a loop, starting at curWaypoint, by setting a
 * constant-speed velocity toward each target and facing it. Velocity is set only when a new
 * waypoint is chosen.
 */
using UnityEngine;

namespace drataVio.town
{
	public class Walk: MonoBehaviour
	{

		public Transform[] Waypoints;

		public float Speed;
		public int curWaypoint;

		private Rigidbody _rigidBody;
		private int _waypoint;
		private Vector3 _target;

		private void Start ()
		{
			_rigidBody = GetComponent<Rigidbody> ();
			// curWaypoint is copied only at start; changing it later has no effect.
			_waypoint = curWaypoint;
			NextWaypoint ();
		}

		private void NextWaypoint ()
		{
			_target = Waypoints [_waypoint].position;
			var moveDirection = _target - transform.position;
			_rigidBody.velocity = moveDirection.normalized * Speed;
			transform.LookAt (_target);
		}

		private void Update ()
		{
			// A squared distance under 1 means within 1 unit; past the last waypoint the index
			// wraps to 0.
			if ((_target - transform.position).sqrMagnitude < 1f) {
				_waypoint++;
				if (_waypoint >= Waypoints.Length) {
					_waypoint = 0;
				}
				NextWaypoint ();
			}
		}
	}
}
