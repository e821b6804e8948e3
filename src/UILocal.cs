/*
 * Shows INotifier.localList as pages of nine buttons named Background/Grid/Button_1 to Button_9.
 * RefreshUI rebuilds the page on Start, on every INotifier.NotifyList message and on each page
 * change. Each filled button gets a UIData holding an IData built from the resource, which the
 * click handlers read, and its poster is fetched asynchronously. OnDestroy unsubscribes from
 * NotifyList.
 */
using System;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class UILocal : IUIBase
{
    public static UILocal Ins { get; private set; }

    /// <summary>
    /// Items per page. This must match the number of Button_ children, since slots are found by
    /// index.
    /// </summary>
    private int m_perCount = 9;
    private int m_pageNum = 1;
    void Start()
    {
        // Subscribed here and removed in OnDestroy, so a destroyed panel is not refreshed by later
        // notifications.
        INotifier.NotifyList += OnNotify; 
        m_pageNum = 1;
        RefreshUI();
        
    }

    void OnDestroy()
    {
        if (this == Ins)
        {
            Ins = null;
        }
        INotifier.NotifyList -= OnNotify;
    }

    public void SetElement(IData data, int index)
    {
        // Index 0 maps to Button_1.
        Transform obj = transform.FindChild(string.Format("Background/Grid/Button_{0}", index + 1));

        ImageManager.Request(WebTools.GetURL(data.ImagePath), (tex) =>
        {
            obj.GetComponent<RawImage>().texture = tex;
        });
        UIData comp = obj.GetComponent<UIData>();
        if (null == comp)
        {
            comp = obj.gameObject.AddComponent<UIData>();
        }
        comp.data = data;
        obj.FindChild("Text").GetComponent<Text>().text = data.Name;
    }

    /// <summary>
    /// The message bytes are ignored; any notification redraws the current page.
    /// </summary>
    public void OnNotify(byte[] action)
    {
        Debug.Log("OnNotify Enter");
        RefreshUI();
    }

    public void RefreshUI()
    {
        Debug.Log("UISecondary RefreshUI INotifier.resourceList Count: " + INotifier.localList.Count);

        for (int i = 0; i < m_perCount; i++)
        {
            // Example: with 20 items, page 1 shows items 0 to 8, and page 3 shows items 18 and 19
            // before returning at the third slot.
            if (i + (m_pageNum - 1) * m_perCount > INotifier.localList.Count - 1)
            {
                return;
            }
            if (INotifier.localList.Count == 0) {
                return;
            }
            Resource res = INotifier.localList[i + (m_pageNum - 1) * m_perCount];
            if (null != res)
            {
                Transform obj = transform.FindChild(string.Format("Background/Grid/Button_{0}", i + 1));

                // The slot takes the item at once; its name and poster appear once the poster
                // arrives, unless a later refresh has taken the slot. posters must have at least
                // one entry.
                IData data = new IData();
                data.Id = res.id;
                data.Name = res.filename;
                data.ImagePath = res.posters[0].url;
                data.Description = res.description;
                data.DataPath = res.hls_url;
                UIData comp = obj.GetComponent<UIData>();
                if (null == comp)
                {
                    comp = obj.gameObject.AddComponent<UIData>();
                }
                comp.data = data;

                // The poster request uses poster_url, while ImagePath stores posters[0].url.
                ImageManager.Request(WebTools.GetURL(res.poster_url), (tex) =>
                {
                    if (obj.GetComponent<UIData>().data == data) {
                        obj.GetComponent<RawImage>().texture = tex;
                        obj.FindChild("Text").GetComponent<Text>().text = data.Name;
                    }
                });
            }
        }
    }

    public void NextPage()
    {
        Debug.Log(" NextPage Enter ");
        m_pageNum++;

        Debug.Log("pageNum: " + m_pageNum);
        RefreshUI();
    }

    public void PrePage()
    {
        Debug.Log(" PrePage Enter ");

        // Pages start at 1, so PrePage does nothing on the first page.
        if (m_pageNum <= 1)
        {
            return;
        }
        m_pageNum--;
        RefreshUI();
    }

    public void SendLocalMsg() {
    }
}
