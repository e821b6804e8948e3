/*
 * Holds the Top and Bottom objects at their starting positions for three seconds after start or
 * after any key press. After that, it slides Top up and Bottom down at 150 units per second for
 * about one second while m_alpha counts down from 1. Fade is a recursive helper that sets one
 * alpha on every CanvasRenderer under a transform.
 */
using UnityEngine;

public class AutoFade : MonoBehaviour
{
    public float m_startTime;
    public GameObject Top;
    public GameObject Bottom;
    public Vector3 StartTop;
    public Vector3 StartBottom;
    public float m_alpha = 1;
    // Use this for initialization
    void Start()
    {
        m_startTime = Time.fixedTime;
        StartTop = Top.transform.position;
        StartBottom = Bottom.transform.position;
    }

    void FixedUpdate()
    {
        if (Input.anyKey)
        {
            Show();
        }
        // Example: with a 0.02 s fixed step, m_alpha drops below 0 after about 51 steps, so each
        // object moves roughly 150 units before stopping.
        if (Time.fixedTime - m_startTime < 3)
        {
            m_alpha = 1;
            Top.transform.position = StartTop;
            Bottom.transform.position = StartBottom;
            return;
        }
        if (m_alpha < 0)
        {
            return;
        }
        m_alpha -= Time.fixedDeltaTime;


        Top.transform.Translate(0, Time.fixedDeltaTime * 150, 0);
        Bottom.transform.Translate(0, -Time.fixedDeltaTime * 150, 0);

    }

    static void Fade(Transform trans, float alpha)
    {
        CanvasRenderer render = trans.GetComponent<CanvasRenderer>();
        if (null != render)
        {
            render.SetAlpha(alpha);
        }
        foreach (Transform t in trans)
        {
            Fade(t, alpha);
        }
    }

    public void Show()
    {
        m_startTime = Time.fixedTime;
    }
}
