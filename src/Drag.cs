/*
 * Turns drag movement into rotation of Target about the main camera's up and right axes, so the
 * object spins as seen from the camera.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Drag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{

    public float Speed = 1;
    public Transform Target;

    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData eventData)
    {
        Debug.Log(eventData.delta);
        // Example: a 10 pixel rightward delta with Speed 1 turns Target 10 degrees about the
        // camera's up axis. Vertical delta is negated.
        Target.Rotate(Camera.main.transform.up, eventData.delta.x * Speed, Space.World);
        Target.Rotate(Camera.main.transform.right, -eventData.delta.y * Speed, Space.World);
    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }
}
