/*
 * Moves a rigidbody along a looping list of waypoint transforms at constant speed. Start begins at
 * curWaypoint, and FixedUpdate aims at the next waypoint once close enough, wrapping to the first
 * after the last.
 */
using UnityEngine;

public class WalkPedestrian : MonoBehaviour
{

    public Transform[] Waypoints;
    public float Speed;
    public int curWaypoint = 0;

    Rigidbody _rigidBody;
    int _waypoint = 0;
    Vector3 _target;

    void Start()
    {
        _rigidBody = GetComponent<Rigidbody>();
        _waypoint = curWaypoint;
        NextWaypoint();
    }

    void NextWaypoint()
    {
        _target = Waypoints[_waypoint].position;

        Vector3 direction = _target - transform.position;
        _rigidBody.velocity = direction.normalized * Speed;

        transform.LookAt(_target);
    }

    void FixedUpdate()
    {
        const float tolerance = 0.05f;

        // The check uses squared distance, so 0.05 means about 0.22 units.
        if ((_target - transform.position).sqrMagnitude < tolerance)
        {
            _waypoint++;
            if (_waypoint >= Waypoints.Length)
            {
                _waypoint = 0;
            }

            NextWaypoint();
        }
    }
}
