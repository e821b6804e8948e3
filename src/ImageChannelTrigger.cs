/*
 * Button handlers that switch among the UIMain, UISecondary and UIDescription panels through
 * UIManager. For the description, they also pass the item data stored on this object to the panel.
 */
using UnityEngine;

public class ImageChannelTrigger : MonoBehaviour
{

    public void ShowUISceondary()
    {
        // GameObject.Find only returns active objects, so this needs UIDescription to be active
        // when called.
        GameObject.Find("UIDescription").SetActive(false);
        UIManager.Ins.Show("UISecondary");
        ImageChannel.Request();
    }

    public void ShowUIMain()
    {
        UIManager.Ins.Show("UIMain");
    }

    public void ShowUIDescription()
    {
        string preUI = "UIMain";
        if (GetComponentsInParent<UISecondary>() != null)
        {
            preUI = "UISecondary";
        }

        UIManager.Ins.Show("UIDescription");
        if (null != UIManager.Ins.GetUI("UISecondary"))
        {
            GameObject.Find("UISecondary").SetActive(false);
        }
        UIData data = gameObject.GetComponent<UIData>();
        if (null != data)
        {
            if (null == UIManager.Ins)
            {
                Debug.Log("UIManager Ins is null");
            }
            UIDescription desc = UIManager.Ins.GetUI("UIDescription").GetComponent<UIDescription>();
            if (null != desc)
            {
                // Storing the data in INotifier.playingData lets UIDescription.Start and the
                // playback screen read the same item.
                INotifier.playingData = data.data;
                desc.RefreshUI(data.data);
            }
        }
        else
        {
            Debug.Log("Data is null !   ObjName:  " + gameObject.name);
        }
    }
}
