/*
 * Immutable camera snapshot: local position, rotation, field of view, animation speed and a lock
 * flag.
 */
using drataVio.core;
using UnityEngine;

namespace scene {
public sealed class CameraState
{
    public readonly Vector3 position;
    public readonly Quaternion rotation;
    public readonly float fieldOfView;
    public readonly float animationSpeed;
    public readonly bool locked;
    /// <summary>
    /// Captures the camera's current local transform and field of view, but copies speed and lock
    /// from the given state, which must not be null.
    /// </summary>
    public CameraState(Camera camera, CameraState cameraState) {
        position = camera.transform.localPosition;
        rotation = camera.transform.localRotation;
        fieldOfView = camera.fieldOfView;
        animationSpeed = cameraState.animationSpeed;
        locked = cameraState.locked;
    }

    /// <summary>
    /// locked defaults to true when omitted.
    /// </summary>
    public CameraState(Vector3 position, Quaternion rotation, float fieldOfView, float animationSpeed, bool locked = true) {
        this.position = position;
        this.rotation = rotation;
        this.fieldOfView = fieldOfView;
        this.animationSpeed = animationSpeed;
        this.locked = locked;
    }

    /// <summary>
    /// Leaves out the animation speed and the lock flag.
    /// </summary>
    public override string ToString() {
        return position + " / " + rotation + " / " + fieldOfView;
    }
}
}
