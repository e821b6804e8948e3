using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Exposes a generic step-by-step interface to Gaze input handling. Follows the UnityEngine.EventSystems' Pointer
/// Event lifecycle. Attach any custom pointer to a GameObject inside of CardboardMain and Cardboard will
/// seamlessly manage it.
/// </summary>
public interface ICardboardPointer
{
    /// <summary>
    /// The Gaze pointer is enabled, ready for Gaze raycasts.
    /// </summary>
    void OnGazeEnabled();

    /// <summary>
    /// The Gaze pointer is disabled.
    /// </summary>
    void OnGazeDisabled();

    /// <summary>
    /// Gaze raycast has begun hitting a new object. Equivalent to UnityEngine.EventSystems.OnPointerEnter.
    /// </summary>
    /// <param name="camera">Camera the Gaze ray is cast from.</param>
    /// <param name="targetObject">New intersected GameObject; never null.</param>
    /// <param name="intersectionPosition">Position of the Gaze ray's intersection with targetObject.</param>
    void OnGazeStart(Camera camera, GameObject targetObject, Vector3 intersectionPosition);

    /// <summary>
    /// The Gaze raycast is still intersecting the same object as the previous frame. If the Gaze ray was previously
    /// intersecting a different object, OnGazeExit has already been called on that object.
    /// </summary>
    /// <param name="camera">Camera the Gaze ray is cast from.</param>
    /// <param name="targetObject">New intersected GameObject; never null.</param>
    /// <param name="intersectionPosition">Position of the Gaze ray's intersection with targetObject.</param>
    void OnGazeStay(Camera camera, GameObject targetObject, Vector3 intersectionPosition);

    /// <summary>
    /// Gaze raycast is no longer pointing at the object it was intersecting the previous frame.
    /// Equivalent to UnityEngine.Eventsystems.OnPointerExit.
    /// </summary>
    /// <param name="camera">Camera the Gaze ray is cast from.</param>
    /// <param name="targetObject">Last known GameObject that the Gaze ray collided with, and now no longer collides
    ///     with.  The object may have been disabled or deleted.</param>
    void OnGazeExit(Camera camera, GameObject targetObject);

    /// <summary>
    /// A trigger event is initiated. This may include a physical button click, screen tap, or hardware tap on a
    /// supported device.
    /// </summary>
    void OnGazeTriggerStart(Camera camera);

    /// <summary>
    /// A trigger event has ended; for example, a hardware button was released.
    /// </summary>
    void OnGazeTriggerEnd(Camera camera);
}
