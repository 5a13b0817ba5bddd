using UnityEngine;

/// <summary>
/// 2dToolkit UI Touch object. A wrapper of the Unity Touch object that allows code to work
/// with both touches and mouse simulations.
/// </summary>
public struct tk2dUITouch
{
    /// <summary>
    /// Builds a touch from plain values, for input that has no Unity Touch, such as a simulated
    /// mouse pointer.
    /// </summary>
    public tk2dUITouch(TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime) {
        phase = _phase;
        fingerId = _fingerId;
        position = _position;
        deltaPosition = _deltaPosition;
        deltaTime = _deltaTime;
    }

    /// <summary>
    /// Copies each field of the Unity Touch, so this value keeps them after later frames bring new
    /// touch data.
    /// </summary>
    public tk2dUITouch(Touch touch) {
        phase = touch.phase;
        fingerId = touch.fingerId;
        position = touch.position;
        deltaPosition = touch.deltaPosition;
        deltaTime = touch.deltaTime;
    }

    /// <summary>
    /// Can be Began, Moved, Stationary, Ended or Canceled (corresponds with Unity Touch.phase)
    /// </summary>
    public TouchPhase phase { get; private set; }
    /// <summary>
    /// Unique index for finger (corresponds with Unity Touch.fingerId)
    /// If using mouse, fingerId == MOUSE_POINTER_FINGER_ID
    /// </summary>
    public int fingerId { get; private set; }
    /// <summary>
    /// Position in pixel coordinates. (corresponds with Unity Touch.position)
    /// </summary>
    public Vector2 position { get; private set; }
    /// <summary>
    /// Delta of the position since the last touch. (corresponds with Unity Touch.deltaPosition)
    /// </summary>
    public Vector2 deltaPosition { get; private set; }
    /// <summary>
    /// Time since the last change (corresponds with Unity Touch.deltaTime)
    /// </summary>
    public float deltaTime { get; private set; }

    /// <summary>
    /// Uniquely defines the mouse pointer in GetTouch
    /// </summary>
    public const int MOUSE_POINTER_FINGER_ID = 9999;

    /// <summary>
    /// Comma-separated phase, fingerId, position, deltaPosition and deltaTime.
    /// </summary>
    public override string ToString() {
        return phase.ToString() + "," + fingerId + "," + position + "," + deltaPosition + "," + deltaTime;
    }
}
