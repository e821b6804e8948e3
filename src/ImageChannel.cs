/*
 * Image channel that downloads an image list as JSON once and pages through it. Request makes the
 * singleton the current channel, then either starts the download or redraws from the cached list.
 * The callback parses the list, sets maxCount and redraws. ShowElement hands each entry to the
 * UISecondary slot for its position on the page.
 */
using UnityEngine.UI;

public class ImageChannel : IChannel
{
    public class ImageJson
    {
        public ImageData[] Image;
    }
    ImageJson m_json;

    static ImageChannel _ins;
    /// <summary>
    /// On first access, this creates a new GameObject carrying this component.
    /// </summary>
    public static ImageChannel Ins
    {
        get
        {
            if (null == _ins)
            {
                var _obj = new UnityEngine.GameObject("_ImageChannel");
                _ins = _obj.AddComponent<ImageChannel>();
            }
            return _ins;
        }
    }

    public static void Request()
    {
        ChangeChannel(Ins);

        // The download runs only while no list has been parsed, so later requests reuse the stored
        // list.
        if (Ins.m_json == null)
            Ins.StartCoroutine(Request_impl(WebTools.GetURL("json/image.json"), Ins.JsonCallback));
        else
        {
            Ins.Refresh();
        }
    }

    void JsonCallback(string text)
    {
        if(string.IsNullOrEmpty(text))
        {
            UnityEngine.Debug.LogError("无法获取图片列表！");
            return;
        }

        UnityEngine.Debug.Log(text);
        m_json = UnityEngine.JsonUtility.FromJson<ImageJson>(text);
        maxCount = m_json.Image.Length;

        // If another channel became current during the download, the list is stored but not shown.
        if (IChannel.Current == Ins)
        {
            Refresh();
        }
    }

    void Refresh()
    {
        if (m_json == null)
        {
            UnityEngine.Debug.Log("No Image list");
            return;
        }

        ShowList();
    }

    protected override void ShowElement(int index)
    {
        UnityEngine.Debug.Log("ShowElement Enter");
        // Indices past the end of the list pass null. With 10 per page, index 23 maps to slot 3.
        if(m_json.Image.Length > index)
        {
            UISecondary.Ins.SetElement(m_json.Image[index], index % WebTools.CountPerPage);
        }
        else
        {
            UISecondary.Ins.SetElement(null, index % WebTools.CountPerPage);
        }
    }
}
