/*
 * Gaze pointer that registers itself with GazeInputModule while enabled and turns a steady gaze
 * into a confirmation. The gaze callbacks set target, whose setter restarts the timer only when
 * the object changes. Update fills the progress images from that timer and, once they are full,
 * calls Notify and the target's EyeTrigger.OnConfirm once per target. EyeTrigger enter and exit
 * events fire from OnGazeStart and OnGazeExit, and the static EnterTraggerClose flag freezes the
 * fill.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A gaze pointer. Based on GvrPointer with public functions.
/// </summary>
public class VRPointer : MonoBehaviour, ICardboardPointer
{
    /// <summary>
    /// Minimum inner angle of the reticle (in degrees).
    /// </summary>
    const float kReticleMinInnerAngle = 0.0f;

    /// <summary>
    /// Minimum outer angle of the reticle (in degrees).
    /// </summary>
    const float kReticleMinOuterAngle = 0.5f;

    /// <summary>
    /// Angle at which to expand the reticle when intersecting with an object
    /// (in degrees).
    /// </summary>
    const float kReticleGrowthAngle = 1.5f;

    /// <summary>
    /// Every image gets the same fill, as Update handles them in lockstep.
    /// </summary>
    public Image[] progress;
    public float ConfirmTime = 4;

    /// <summary>
    /// The target the images were last reset for; Update clears them when the gaze moves to a new
    /// object.
    /// </summary>
    public GameObject curTarget;

    public System.Action<GameObject> Notify;

    private GameObject _target;
    private float _startTime;
    private bool _isNotified;

    public static bool isDragging = false;

    // Use this for initialization
    void Start()
    {
        // An empty handler, so Update can call Notify without a null check.
        Notify = (obj) =>
        {

        };
    }

    void OnEnable()
    {
        GazeInputModule.cardboardPointer = this;
    }

    void OnDisable()
    {
        // Clears the registration only if no other pointer has taken it since.
        if (GazeInputModule.cardboardPointer == this)
        {
            GazeInputModule.cardboardPointer = null;
        }
    }




    // Update is called once per frame
    void Update()
    {
        if (null == target)
        {
            for (int i = 0; i < progress.Length; i++)
            {
                progress[i].fillAmount = 0;
            }
            return;
        }
        // After confirmation nothing happens until target changes, since only the setter clears
        // _isNotified.
        if (_isNotified)
            return;


        for (int i = 0; i < progress.Length; i++)
        {
            if (curTarget != target)
            {
                for (int j = 0; j < progress.Length; j++)
                {
                    progress[j].fillAmount = 0;
                }
                curTarget = target;
            }

            // Unscaled time keeps the fill running when timeScale is 0. Example with ConfirmTime
            // 4: for the first second the fill stays 0, then it is (elapsed - 1) / 4, reaching 1
            // and confirming at 5 seconds.
            if ((Time.unscaledTime - _startTime) / ConfirmTime < 0.25f)
            {
                progress[i].fillAmount = 0;
                return;
            }

            if (EnterTraggerClose)
            {
                return;
            }
            progress[i].fillAmount = (Time.unscaledTime - _startTime - 1) / ConfirmTime;

            if (progress[i].fillAmount >= 1)
            {
                // Later images in the same pass also reach 1, and this check keeps them from
                // firing Notify again.
                if (!_isNotified)
                {
                    Notify(target);
                    EyeTrigger eyeObj = target.GetComponent<EyeTrigger>();
                    if (null != eyeObj)
                    {
                        eyeObj.OnConfirm();
                    }
                }
                _isNotified = true;
                progress[i].fillAmount = 0;
            }
        }
    }

    public void OnGazeDisabled()
    {
        target = null;
    }

    public void OnGazeEnabled()
    {
        target = null;
    }

    public static bool EnterTraggerClose = false;

    public GameObject target
    {
        set
        {
            // OnGazeStay assigns target every frame, so ignoring the same value keeps the timer
            // from restarting and lets the fill grow.
            if (_target == value)
            {
                return;
            }
            _target = value;
            _startTime = Time.unscaledTime;
            _isNotified = false;
        }
        get
        {
            return _target;
        }
    }

    public void OnGazeExit(Camera camera, GameObject targetObject)
    {
        // Only the object currently tracked is cleared and told it was exited.
        if (targetObject == target)
        {
            target = null;
            EyeTrigger eyeObj = targetObject.GetComponent<EyeTrigger>();
            if (null != eyeObj)
            {
                eyeObj.OnExit();
            }
        }
    }

    public void OnDragOpen()
    {
        isDragging = true;
        Debug.Log(" isDragging : " + isDragging);
    }
    public void OnDragClose()
    {
        isDragging = false;
        Debug.Log(" isDragging : " + isDragging);
    }

    public void OnGazeStart(Camera camera, GameObject targetObject, Vector3 intersectionPosition)
    {
        target = targetObject;
        EyeTrigger eyeObj = targetObject.GetComponent<EyeTrigger>();
        if (null != eyeObj)
        {
            eyeObj.OnEnter();
        }      
    }

    public void OnGazeStay(Camera camera, GameObject targetObject, Vector3 intersectionPosition)
    {
        target = targetObject;
    }
    public void OnGazeTriggerEnd(Camera camera)
    {
        //NOP.
    }

    public void OnGazeTriggerStart(Camera camera)
    {
        //NOP.
    }
    /// <summary>
    /// The overloads that take isInteractive drop that flag and forward to the three-argument
    /// versions.
    /// </summary>
    public void OnGazeStart(Camera camera, GameObject targetObject,
                            Vector3 intersectionPosition, bool isInteractive)
    {
        OnGazeStart(camera, targetObject, intersectionPosition);
    }

    public void OnGazeStay(Camera camera, GameObject targetObject,
                           Vector3 intersectionPosition, bool isInteractive)
    {
        OnGazeStay(camera, targetObject, intersectionPosition);
    }

    public void GetPointerRadius(out float innerRadius, out float outerRadius)
    {
        float minInnerAngle = kReticleMinInnerAngle * Mathf.Deg2Rad;
        float minOuterAngle = kReticleGrowthAngle * Mathf.Deg2Rad;

        // Each radius is 2 times tan(angle): the inner angle 0 gives 0, and the outer uses the 1.5
        // degree growth angle, giving about 0.052.
        innerRadius = 2.0f * Mathf.Tan(minInnerAngle);
        outerRadius = 2.0f * Mathf.Tan(minOuterAngle);
    }
}
