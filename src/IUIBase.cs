/*
 * Base for UI panels: each time the object becomes active it registers itself with UIManager.Ins,
 * and Show and Hide toggle that activation.
 */
using UnityEngine;

public class IUIBase : MonoBehaviour {

    void OnEnable()
    {
        if (UIManager.Ins == null) {
            Debug.Log("UIManager is null");
        }
        UIManager.Ins.Push(this);
    }
    void OnDisable() {


    }

    void OnDestroy()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }


}
