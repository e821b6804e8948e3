/*
 * Shows INotifier.playList in pages of nine buttons, Button_1 to Button_9 under Background/Grid.
 * Each button is bound to an IData built from one Resource. Start and every INotifier notification
 * redraw the current page. NextPage and PrePage change m_pageNum and redraw.
 */
using UnityEngine;


using UnityEngine.UI;


public class UIPlayList : IUIBase {

    public static UIPlayList Ins { get; private set; }

    private int m_perCount = 9;
    /// <summary>
    /// Page numbers start at 1; page p covers playList indices (p-1)*9 through (p-1)*9+8.
    /// </summary>
    private int m_pageNum = 1;

    // Use this for initialization
    void Start()
    {

        INotifier.NotifyList += OnNotify;
        m_pageNum = 1;
        RefreshUI();
    }

    void OnDestroy()
    {
        // Clears Ins only if it still refers to this instance.
        if (this == Ins)
        {
            Ins = null;
        }
        INotifier.NotifyList -= OnNotify;
    }

    public void OnNotify(byte[] action)
    {
        Debug.Log("OnNotify Enter");
        RefreshUI();
    }

    public void RefreshUI()
    {

        Debug.Log("UIPLayList RefreshUI INotifier.resourceList Count: " + INotifier.playList.Count);

        for (int i = 0; i < m_perCount; i++)
        {
            // Stops at the first index past the end of the list. Page 2 of a 12-item list, for
            // example, fills buttons 1–3 with items 9–11 and returns at i = 3, so buttons 4–9 keep
            // whatever they showed before.
            if (i + (m_pageNum - 1) * m_perCount > INotifier.playList.Count - 1 || INotifier.playList.Count == 0)
            {

                
                    Debug.Log("Return num:" + (i + (m_pageNum - 1) * m_perCount));
                    return;
                
            }
            Resource resource = INotifier.playList[i + (m_pageNum - 1) * m_perCount];
                // A null entry leaves its button unchanged, but the loop carries on with the next
                // index.
                if (resource != null)
                {
                Debug.Log("ID:" + resource.id);
                Transform element = transform.FindChild(string.Format("Background/Grid/Button_{0}", i + 1));
                IData data = new IData();
                data.Id = resource.id;
                data.Name = resource.filename;
                data.ImagePath = resource.poster_url;
                data.Description = resource.description;
                data.DataPath = resource.hls_url;
                UIData obj = element.GetComponent<UIData>();
                if (null == obj)
                {
                    obj = element.gameObject.AddComponent<UIData>();
                }
                obj.data = data;

                ImageManager.Request(WebTools.GetURL(resource.poster_url), (tex) => {
                    // Skips the texture and name when a newer refresh has already claimed this
                    // button, so a slow download from an earlier page does not overwrite it.
                    if (element.GetComponent<UIData>().data == data)
                    {
                        // The title text is set here together with the poster, so a button's name
                        // changes only when its image arrives.
                        element.GetComponent<UnityEngine.UI.RawImage>().texture = tex;
                        element.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = data.Name;
                    }
                });




            }
            
            

            
        }
    }

    public void NextPage()
    {
        Debug.Log(" NextPage Enter ");
        // The page number has no upper bound. On a page past the end, RefreshUI returns at i = 0
        // and leaves all buttons as they were.
        m_pageNum++;
        Debug.Log("pageNum: " + m_pageNum);
        RefreshUI();
    }

    public void PrePage()
    {
        Debug.Log(" PrePage Enter ");
        // Page 1 is the lowest, so at page 1 nothing changes and no redraw happens.
        if (m_pageNum <= 1)
        {
            return;
        }
        m_pageNum--;
        RefreshUI();
    }
}
