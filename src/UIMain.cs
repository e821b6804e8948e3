/*
 * Runs the main menu: it fills two recommendation slots from INotifier.resourceList, keeps them
 * sliding with a looping iTween, and turns a destination button click into a camera flight, a fade
 * to black and a scene load. Start subscribes OnNotify to INotifier.NotifyList, so each
 * notification refills the slots, and OnDestroy unsubscribes. The grid tween calls OnFinished on
 * this object at the end of each pass, and OnFinished shuffles the two slots. Each of the three
 * destination handlers moves Head along a named iTweenPath and starts two coroutines that show the
 * black overlays one second before SceneManager loads the target scene.
 */
using UnityEngine;
using System.Collections;

public class UIMain : IUIBase {

    GameObject grid1;
    GameObject movie1;
    GameObject movie2;

    int listIndex;

    GameObject leftCamera;
    GameObject rightCamera;

    /// <summary>
    /// Full offset used by OnFinished, which only ever applies half of it (9.62 on x) to each slot.
    /// </summary>
    Vector3 vector = new Vector3(19.24f, 0, 0);
    /// <summary>
    /// Tells OnFinished which of its two shuffle directions to apply next; it alternates between 1
    /// and 2.
    /// </summary>
    int index = 1;

    public static UIMain Ins { get; private set; }

    // Use this for initialization
    private void Start() {
        
        // Ins is set here, in Start, so it stays null until the first frame after this component
        // is enabled.
        Ins = this;
        INotifier.NotifyList += OnNotify;
        grid1 = transform.FindChild("Recommend/Bkg1/Grid").gameObject;
        movie1 = grid1.transform.FindChild("movie1").gameObject;
        movie2 = grid1.transform.FindChild("movie2").gameObject;

        // Moves the grid 2.3 units along x over 6 seconds and loops. "oncompletetarget" is this
        // object, so iTween calls OnFinished here at the end of each pass.
        iTween.MoveTo(grid1, iTween.Hash("position", grid1.transform.position + new Vector3(2.3f, 0, 0), "loopType", "loop", "oncomplete", "OnFinished", "easeType", "easeOutQuint", "oncompletetarget", gameObject, "time", 6));
       
        RefreshUI();

        ITweenMove();

        // The overlays are found by absolute scene paths outside this object. Start and OnDestroy
        // use them without a null check, so both paths must exist.
        leftCamera = GameObject.Find("Main/Head/Cardboard/Main Camera/Main Camera Left/Canvas/Black");
        rightCamera = GameObject.Find("Main/Head/Cardboard/Main Camera/Main Camera Right/Canvas/Black");

        // Clears the left overlay at scene start by calling SetRunningTime(0) on its tween and
        // making its RawImage fully transparent. WaiteTimeShowBlack later runs that tween again.
        if (null != leftCamera.GetComponent<iTween>())
        {
            leftCamera.GetComponent<iTween>().SetRunningTime(0);
            leftCamera.GetComponent<UnityEngine.UI.RawImage>().color = new Color(0, 0, 0, 0);
        }

        if (null != rightCamera.GetComponent<iTween>())
        {
            rightCamera.GetComponent<iTween>().SetRunningTime(0);
            rightCamera.GetComponent<UnityEngine.UI.RawImage>().color = new Color(0, 0, 0, 0);
        }

    }

    private void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    private void OnDestroy() {
        // Clears Ins only if it still points to this instance, so a newer menu's reference is
        // kept.
        if (this == Ins) {
            Ins = null;
        }
        INotifier.NotifyList -= OnNotify;

        // Turns the overlays off when the menu is destroyed. WaiteTimeShowBlack turns them on
        // again.
        leftCamera.SetActive(false);
        rightCamera.SetActive(false);

    }

    public void RefreshUI() {
        // Fills Grid/movie1 and Grid/movie2 from the first two resources. The whole refresh stops
        // at the first missing child or missing list entry. For example, with one resource, movie1
        // is filled and movie2 keeps its previous data.
        for (int index = 0; index < 2; index++)
        {
            Transform element = transform.FindChild(string.Format("Recommend/Bkg1/Grid/movie{0}", index + 1));
            if(null == element){
                Debug.Log("Child is null!!!!!!!!! " + string.Format("Recommend/Bkg1/Grid/movie{0}", index + 1));
                return;
            }

            if(INotifier.resourceList.Count <= index)
            {
                Debug.Log("List Count =======:" + INotifier.resourceList.Count); 
                return;
            }
            Resource resource = INotifier.resourceList[index];
            IData obj = new IData();
            obj.Id = resource.id;
            obj.Name = resource.filename;
            obj.ImagePath = resource.poster_url;
            obj.Description = resource.description;
            obj.DataPath = resource.hls_url;
            // The UIData component is created on first use and then reused, so its data field
            // always holds the latest IData for the slot.
            UIData uiData = element.GetComponent<UIData>();
            if (null == uiData)
            {
                uiData = element.gameObject.AddComponent<UIData>();
            }
            uiData.data = obj;

            // The poster arrives asynchronously, so the callback captures this iteration's element
            // and data.
            ImageManager.Request(WebTools.GetURL(resource.poster_url), (tex) => {
                // Compares by reference. If a later RefreshUI has already put a new IData on this
                // slot, the texture from this older request is dropped.
                if (element.GetComponent<UIData>().data != obj)
                {
                    return;
                }

                element.GetComponent<UnityEngine.UI.RawImage>().texture = tex;
            });
        }
    }

    /// <summary>
    /// The payload is ignored; every notification simply refills both slots from
    /// INotifier.resourceList.
    /// </summary>
    public void OnNotify(byte[] action) {
        RefreshUI();
    }

    public void ITweenMove() {
        Debug.Log("ITweenMove Enter");
    }

    /// <summary>
    /// Sets isRunning on the grid's iTween to the argument, so false halts the sliding loop and
    /// true resumes it. It fails if the grid has no iTween component.
    /// </summary>
    public void StopITweenMove(bool move)
    {
        gameObject.transform.FindChild("Recommend/Bkg1/Grid").gameObject.GetComponent<iTween>().isRunning = move;
    }

    public void OnRecordButtonClicked()
    {
    }

    public void OnLocalButtonClicked()
    {   
    }

    /// <summary>
    /// listIndex wraps to 0 once it reaches the list count. With 3 resources it goes 1, 2, 0, 1;
    /// with an empty list it stays 0.
    /// </summary>
    public void OnFinished()
    {
        listIndex++;
        if (listIndex >= INotifier.resourceList.Count)
        {
            listIndex = 0;
        }

        // With index 1, movie1 gains 9.62 on local x and movie2 loses 9.62, and index becomes 2.
        // The else branch applies the opposite shift, so both slots return to their starting
        // positions after every second call.
        if (index == 1)
        {
            movie1.transform.localPosition = movie1.transform.localPosition + vector / 2;
            movie2.transform.localPosition = movie2.transform.localPosition - vector / 2;
            index = 2;
        }
        else
        {
            movie2.transform.localPosition = movie2.transform.localPosition + vector / 2;
            movie1.transform.localPosition = movie1.transform.localPosition - vector / 2;
            index = 1;
        }
    }

    public void OnVRCinemaButtonClicked()
    {
        Debug.Log("hahahaha  VRCinemaBtnClicked Enter" + transform.name);

        GameObject rbt = GameObject.Find("Scene_Main/Jiqiren/yuanpanjiqiren_an");
        if (null == rbt)
        {
            Debug.Log("rbt is null!!!!");
            return;
        }
        Animation a = rbt.GetComponent<Animation>();
        if (null == a){
            Debug.Log("Animation a is null!!!!");
            return;
        }
        // The path name comes from the iTweenPath on the VRCinema child, and iTweenPath.GetPath
        // turns it into the node array that both tweens below use.
        string pn = transform.FindChild("VRCinema").GetComponent<iTweenPath>().pathName;
        Vector3[] vector = iTweenPath.GetPath(pn);

        Hashtable h = new Hashtable();
        h.Add("path", vector);
        h.Add("loopType", "None");
        h.Add("time", 1.0f);
        // With movetopath false, iTween builds no extra curve from Head's current position to the
        // path's first node.
        h.Add("movetopath", false);
        UIEffect();
        // PutOnPath with 1.0 places this menu at the end of the path straight away, while Head
        // travels the same path over one second.
        iTween.PutOnPath(gameObject,vector,1.0f);

        iTween.MoveTo(GameObject.Find("Head"), h);
        // The scene load is set for 5 seconds and the black overlays for 4 seconds, so the fade
        // starts one second before the switch. The game and 360 handlers use 4 and 3 seconds.
        StartCoroutine(WaiteTimeChangeScene(5.0f,"Scene_VRCinema"));
        StartCoroutine(WaiteTimeShowBlack(4.0f));
        a.Play();

    }

    /// <summary>
    /// The load happens even if this component is disabled in the meantime. StartCoroutine is tied
    /// to this object, so destroying the object cancels the load.
    /// </summary>
    IEnumerator WaiteTimeChangeScene(float time, string sceneName)
    {
        Debug.Log("WaiteTimeChangeScene  Enter");
        yield return new WaitForSeconds(time);
        Debug.Log("WaiteTimeChangeScene  Time Over!");
        SceneManager.LoadNewScene(sceneName);
    }

    /// <summary>
    /// Turns the overlays on before calling SetRunningTime(0) and setting isRunning, so each
    /// overlay's tween starts from its beginning. This is the reverse of the clearing done in
    /// Start.
    /// </summary>
    IEnumerator WaiteTimeShowBlack(float time)
    {
        Debug.Log("WaiteTimeShowBlack  Enter");
        yield return new WaitForSeconds(time);
        leftCamera.SetActive(true);
        if (null != leftCamera.GetComponent<iTween>())
        {
            leftCamera.GetComponent<iTween>().SetRunningTime(0);
            leftCamera.GetComponent<iTween>().isRunning = true;
        }

        rightCamera.SetActive(true);
        if (null != rightCamera.GetComponent<iTween>())
        {
            rightCamera.GetComponent<iTween>().SetRunningTime(0);
            rightCamera.GetComponent<iTween>().isRunning = true;
        }
    }

    public void OnGameButtonClicked()
    {
        Debug.Log("hahahaha  OnGameButtonClicked Enter" + transform.name);

        GameObject rbt = GameObject.Find("Scene_Main/Jijia/JIJIA_an");
        if (null == rbt)
        {
            Debug.Log("rbt is null!!!!");
            return;
        }
        Animation a = rbt.GetComponent<Animation>();
        if (null == a)
        {
            Debug.Log("Animation a is null!!!!");
            return;
        }
        string pn = transform.FindChild("Games/GamesInfo/GamesScrollView/Image").GetComponent<iTweenPath>().pathName;
        Vector3[] vector = iTweenPath.GetPath(pn);

        Hashtable h = new Hashtable();
        h.Add("path", vector);
        h.Add("loopType", "None");
        h.Add("time", 1.0f);
        h.Add("movetopath", false);
        iTween.PutOnPath(gameObject, vector, 1.0f);
        UIEffect();
        iTween.MoveTo(GameObject.Find("Head"), h);
        StartCoroutine(WaiteTimeChangeScene(4.0f, "Scene_Game"));
        StartCoroutine(WaiteTimeShowBlack(3.0f));
        a.Play();

    }

    public void On360ButtonClicked()
    {
        Debug.Log("hahahaha  On360ButtonClicked Enter" + transform.name);

        GameObject rbt = GameObject.Find("Scene_Main/Feixingqi/weilaifeixingqi_an");
        if (null == rbt)
        {
            Debug.Log("rbt is null!!!!");
            return;
        }
        Animation a = rbt.GetComponent<Animation>();
        if (null == a)
        {
            Debug.Log("Animation a is null!!!!");
            return;
        }
        string pn = transform.FindChild("Video360").GetComponent<iTweenPath>().pathName;
        Vector3[] vector = iTweenPath.GetPath(pn);

        Hashtable h = new Hashtable();
        h.Add("path", vector);
        h.Add("loopType", "None");
        h.Add("time", 1.0f);
        h.Add("movetopath", false);
        iTween.PutOnPath(gameObject, vector, 1.0f);
        UIEffect();
        iTween.MoveTo(GameObject.Find("Head"), h);
        StartCoroutine(WaiteTimeChangeScene(4.0f, "Scene_360Video"));
        StartCoroutine(WaiteTimeShowBlack(3.0f));
        a.Play();
    }

    /// <summary>
    /// Scales this menu to (0.6, 0, 0) over 0.1 seconds, which collapses its height and depth to
    /// zero. Each destination handler calls it just before the menu is placed on the path.
    /// </summary>
    public void UIEffect()
    {

        Hashtable ht = new Hashtable();
        ht.Add("easeType", "easeInQuad");
        ht.Add("loopType", "None");
        ht.Add("scale", new Vector3(0.6f,0,0));
        ht.Add("time", 0.1f);
        ht.Add("delay", 0);

        iTween.ScaleTo(gameObject,ht);
    }
}
