/*
 * At Start, copies its EnterTriggerClose flag into the static VRPointer.EnterTraggerClose, which
 * stops the gaze dwell fill while true. Changes to the field after Start are not copied.
 */
using UnityEngine;

public class EyeTriggerTools : MonoBehaviour
{

    public static EyeTriggerTools Ins
    {
        get; private set;
    }
    
    // Use this for initialization
    void Start()
    {
        Debug.Log("EyeTriggerTools Start Enter");
        VRPointer.EnterTraggerClose = EnterTriggerClose;
    }

    public bool EnterTriggerClose = false;

}
