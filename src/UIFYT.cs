/*
 * Controls the playback screen. Start caches the FunctionUI menu and its play and pause buttons,
 * hides the menu and the play button, then takes INotifier.playingData and loads its DataPath into
 * the MPMP component on this object. The button handlers then drive that component: play resumes
 * or reloads, pause pauses, and the scrollbar seeks. The menu opens on demand and closes five
 * seconds after DisableFunctionUI. m_fVolume steps between 0 and 1 and is shown by
 * SetScrollBarValue.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using talvirel;

public class UIFYT : MonoBehaviour
{
    public IData m_data;
    public bool EnterTriggerClose = false;
    // Use this for initialization
    void Start()
    {
        Debug.Log("UIFYT Start Enter");
        // GameObject.Find skips inactive objects, so FunctionUI and both buttons must be active
        // when the scene starts; they are hidden only after being found.
        m_functionUI = GameObject.Find("FunctionUI").gameObject;
        m_playButton = GameObject.Find("FunctionUI/PlayButton").gameObject;
        m_pauseButton = GameObject.Find("FunctionUI/PauseButton").gameObject;
        m_playButton.SetActive(false);
        m_functionUI.SetActive(false);
        m_data = INotifier.playingData;
        Debug.Log("Obj Name ============ " + gameObject.name);
        Play();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static UIFYT Ins
    {
        get;
        private set;
    }

    public void Play()
    {
        
        if (m_data == null) {
            Debug.Log("m_data is null!  return!!");
            return;
        }
            Debug.Log("DataPath" + m_data.DataPath + " this:" + this.name);
        GetComponent<MPMP>().Load(m_data.DataPath);
    }

    public void OnEnd()
    {
        
        // Returns to whichever scene INotifier.preSceneName names.
        SceneManager.Load(INotifier.preSceneName);
    }

    public void OnVolumeIncreaseClicked()
    {
        Debug.Log("OnVolumeIncreaseClicked Enter");
        // Steps are 0.1 and each guard checks before stepping, so from 1 an increase is refused
        // and a reduction gives 0.9.
        if (m_fVolume >= 1) {
            return;
        }
        m_fVolume += 0.1f;
    }

    public float m_fVolume = 1;
    public void OnVolumeReductionClicked()
    {
        Debug.Log("OnVolumeReductionClicked Enter");
        if (m_fVolume <= 0) {
            return;
        }
        m_fVolume -= 0.1f;
    }

    public void SetScrollBarValue()
    {
        gameObject.transform.FindChild("FunctionUI/ScrollBar/Top").GetComponent<Image>().fillAmount = m_fVolume;
    }

    public void OnReturnButtonClicked()
    {
        Debug.Log(" OnReturnButtonClicked Enter , lastSceneName :" + INotifier.preSceneName);
        // Loads the fixed scene Scene_VRCinema; preSceneName is only logged here.
        SceneManager.LoadNewScene("Scene_VRCinema"); 
    }
    public GameObject m_functionUI;
    public GameObject m_playButton;
    public GameObject m_pauseButton;
    public void DisableFunctionUI()
    {
        Debug.Log(" DisableFunctionUI Enter");
        // Each call starts its own timer, so a menu reopened within five seconds of an earlier
        // call is still closed when that timer ends.
        StartCoroutine(WaiteTimeCloseMenu(5));
    }

    IEnumerator WaiteTimeCloseMenu(float time)
    {
        Debug.Log("WaiteTimeCloseMenu  Enter");
        yield return new WaitForSeconds(time);
        Debug.Log("WaiteTimeCloseMenu  Time Over!");
        m_functionUI.SetActive(false);
    }
 
    public void OnPlayButtonClicked()
    {
        if (m_data == null) {
            Debug.Log("m_data is null!  return!!");
            return;
        }
        // A paused clip resumes where it stopped; otherwise DataPath is loaded again.
        if (GetComponent<MPMP>().IsPaused())
        {
            GetComponent<MPMP>().Play();
        }
        else
        {
            GetComponent<MPMP>().Load(m_data.DataPath);
        }
        m_playButton.SetActive(false);
        m_pauseButton.SetActive(true);
    }

    public void OnPauseButtonClicked()
    {
        GetComponent<MPMP>().Pause();
        m_playButton.SetActive(true);
        m_pauseButton.SetActive(false);
    }

    public void OnMenuButtonClicked()
    {
        m_functionUI.SetActive(true);
    }

    public void OnScrollBarEnter() {
    }

    public void OnValueChanged()
    {
        GameObject slider = GameObject.Find("Scrollbar");

        float value = 0;
        if(null != slider)
        value = slider.GetComponent<Scrollbar>().value;
        Debug.Log("Value: " + value);
        // Example: a scrollbar value of 0.5 with a duration of 120000 seeks to 60000, in the
        // duration's units. If no Scrollbar object is found, it seeks to 0.
        GetComponent<MPMP>().SeekTo((int)(value * GetComponent<MPMP>().GetDuration()));
    }
}
