/*
 * Controls playback in the player scene. Start takes the item to play from INotifier.playingData
 * and hides the function panel and the play button. Play either resumes the MPMP component or
 * loads the item's DataPath. The Escape key and OnEnd both return to INotifier.preSceneName. The
 * pause button swaps which of the play and pause buttons is shown. Scrollbar callbacks turn the
 * bar's 0–1 value into a seek position, and closing a drag hides the function panel again after
 * three seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using talvirel;

using UnityEngine.UI;

public class UIPlay : MonoBehaviour
{
    public IData m_data;
    public bool EnterTriggerClose = false;

    public GameObject m_functionUI;
    public GameObject m_playButton;
    public GameObject m_pauseButton;

    MPMP m_mp;

    public static UIPlay Ins { get; private set; }

    public float m_fVolume = 1.0f;
    public float m_targetPeak = 0.05f;

    // Use this for initialization
    void Start()
    {
        Debug.Log("UIPlay Start Enter");
        // Start uses playingData as the item to play; SetData can replace it later.
        m_data = INotifier.playingData;

        m_functionUI = GameObject.Find("FunctionUI").gameObject;
        m_playButton = GameObject.Find("FunctionUI/PlayButton").gameObject;
        m_pauseButton = GameObject.Find("FunctionUI/PauseButton").gameObject;
        m_playButton.SetActive(false);
        m_functionUI.SetActive(false);

        m_mp = GetComponent<MPMP>();
        Play();
    }


   void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            SceneManager.Load(INotifier.preSceneName);
        }
    }
    public void SetData(IData data)
    {
       
        m_data = data;
        Play();
    }

    public void Play()
    {
        // Without data nothing is loaded or resumed, so Start in a scene with no playingData does
        // nothing more here.
        if (m_data == null)
        {
            Debug.Log("m_data is null!  return!!");
            return;
        }

        // A paused player is resumed where it stopped. Otherwise the item's DataPath is loaded
        // again from the start.
        if (m_mp.IsPaused())
        {
            m_mp.Play();
        }
        else
        {
            m_mp.Load(m_data.DataPath);
        }

    }
    public void OnPauseButtonClicked()
    {
        Debug.Log("OnPauseButtonClicked Enter");
        m_mp.Pause();
        m_playButton.SetActive(true);
        m_pauseButton.SetActive(false);
    }

    public void OnEnd()
    {
        SceneManager.Load(INotifier.preSceneName);
    }

    



    public void OnVolumeIncreaseClicked()
    {
        Debug.Log("OnVolumeIncreaseClicked Enter");
        if (m_fVolume >= 1.0f){
            return;
        }
        // Steps by 0.1 and clamps to 1, so 0.95 becomes 1.0 rather than 1.05. The early return
        // skips calls that are already at the limit.
        m_fVolume = Mathf.Min(m_fVolume + 0.1f, 1.0f);
    }

    public void OnVolumeReductionClicked()
    {
        Debug.Log("OnVolumeReductionClicked Enter");
        if (m_fVolume <= 0.0f){
            return;
        }
        m_fVolume = Mathf.Max(m_fVolume - 0.1f, 0.0f);
    }

    public void SetScrollBarValue()
    {
        // Shows m_fVolume as the bar's fill. Its 0–1 range matches Image.fillAmount, so 0.5 fills
        // half the bar.
        gameObject.transform.FindChild("FunctionUI/ScrollBar/Top").GetComponent<Image>().fillAmount = m_fVolume;
    }

    public void OnReturnButtonClicked()
    {
        SceneManager.LoadNewScene("Scene_VRCinema");
    }

    public void OnScrollbarEnter()
    {
        
    }

    public void OnValueChanged()
    {
        GameObject sb = GameObject.Find("Scrollbar");
        float value = 0;
        if (null != sb)
        {
            value = sb.GetComponent<Scrollbar>().value;
        }
        Debug.Log("Value: " + value);
        // Seeks to the bar value times GetDuration, with the fraction dropped. For example, 0.25
        // of 200000 gives 50000. If no Scrollbar object is found, value stays 0 and playback seeks
        // to the start.
        m_mp.SeekTo((int)(value * m_mp.GetDuration()));
    }

    public void OnDragOpen()
    {
        Debug.Log("OnDragOpen  2!!!!");
      
        GameObject g = GameObject.Find("Main Camera").gameObject;
        g.GetComponent<VRPointer>().OnDragOpen();

    }

    public void OnDragClose()
    {
        Debug.Log("OnDragClose  1!!!!");

        

        GameObject g = GameObject.Find("Main Camera").gameObject;
        g.GetComponent<VRPointer>().OnDragClose();

        float value = 0;

        GameObject sb = GameObject.Find("Scrollbar").gameObject;
        value = sb.GetComponent<Scrollbar>().value;
        Debug.Log("Value!!!!!!!!!!!!!!=========" + sb.GetComponent<Scrollbar>().value);
        m_mp.SeekTo((int)(value * m_mp.GetDuration()));

        
        // The panel hides three seconds after the drag ends, and only if this component is still
        // running then.
        StartCoroutine(CloseFunction());

    }

    public System.Collections.IEnumerator  CloseFunction()
    {
        yield return new WaitForSeconds(3.0f);
            m_functionUI.SetActive(false);
     
    }
}
