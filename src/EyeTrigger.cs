/*
 * Relays gaze callbacks to UnityEvents assigned in the inspector. VRPointer calls OnEnter when
 * gaze starts, OnExit when it leaves, and OnConfirm when the dwell fill completes.
 */
using UnityEngine;
using UnityEngine.Events;

public class EyeTrigger : MonoBehaviour
{

	public UnityEvent onEnter;
    public UnityEvent onExit;
    public UnityEvent onConfirm;
    public UnityEvent onExitTwo;

    public void OnEnter()
    {
        onEnter.Invoke();
    }

    public void OnExit()
    {
        onExit.Invoke();
    }

    public void OnConfirm()
    {
        onConfirm.Invoke();
    }

    public void OnExitTwo()
    {
        onExitTwo.Invoke();
    }

}
