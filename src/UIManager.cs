using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// Keeps a stack of panels where only the top one is visible.
/// </summary>
public class UIManager : MonoBehaviour {

	private List<IUIBase> m_stack = new List<IUIBase>();

	public static UIManager Ins { get; set; }

	public void Show(string uiName) {
		Transform element = transform.FindChild(uiName);
		if(null == element){
			Debug.LogWarning("Can not find " + uiName);
			return;
		}

		element.gameObject.SetActive(true);
	}

	/// <summary>
	/// Hiding the top panel pops it and reveals the one below; hiding a buried panel removes it
	/// without changing what is shown.
	/// </summary>
	public void Hide(IUIBase uiBase) {
		if(null == uiBase){
			return;
		}
        if (m_stack.Count > 0) {
            if (m_stack[m_stack.Count - 1] == uiBase){
                HideTop();
                return;
            }else if(m_stack.Contains(uiBase)){
                m_stack.Remove(uiBase);
            }
        }

		uiBase.Hide();
	}

	public void HideTop() {
		Pop();
	}

	/// <summary>
	/// The current top is hidden before the new panel is shown, keeping a single visible panel.
	/// </summary>
	public void Push(IUIBase uiBase) {
		if(m_stack.Count > 0) {
			IUIBase ui = m_stack[m_stack.Count - 1];
			ui.Hide();
		}
		m_stack.Add(uiBase);
		uiBase.Show();
	}

	/// <summary>
	/// Returns null on an empty stack; otherwise re-shows the new top after removing the old one.
	/// The new top is taken off before it is shown, since IUIBase.OnEnable pushes it back on.
	/// </summary>
	public IUIBase Pop() {
        Debug.Log("Count:" + m_stack.Count);
		if(m_stack.Count > 0) {
			IUIBase ui = m_stack[m_stack.Count - 1];
			ui.Hide();
            m_stack.RemoveAt(m_stack.Count - 1);

			if(m_stack.Count > 0) {
				IUIBase topUi = m_stack[m_stack.Count - 1];
				m_stack.RemoveAt(m_stack.Count - 1);
				topUi.Show();
			}

			return ui;
		}

		return null;
	}

	private void Clear() {
		for(int i = 0; i < m_stack.Count; ++i) {
			IUIBase uiBase = m_stack[i];
			uiBase.Hide();
		}

		m_stack.Clear();
	}

	private void OnEnable() {
		Ins = this;
	}

	// Use this for initialization
	void Start () {
		Ins = this;
	}

	void OnDestroy() {
		if(this == Ins) {
			Ins = null;
		}
	}

    public GameObject GetUI(string name)
    {
        GameObject element = GameObject.Find(name);
        if (null != element)
        {
            return element;
        }
        return null;
    }

}
