/*
 * Static state shared across the app: resource lists, the previous scene name, the current type,
 * the playing data and two callback hooks. Notify passes a byte array to NotifyList, and NotifyUI
 * calls NotifyUIList with an empty string; each does nothing while its hook is null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class INotifier
{
   
    
    //本机资源
    public static List<Resource> resourceList = new List<Resource>();
    public static List<Resource> localList = new List<Resource>();//下载的MP4资源
    public static List<Resource> playList = new List<Resource>();
    public static string preSceneName = "Scene_Main";
    public static string mainType = string.Empty;
    public static IData playingData = null;
    public static Action<byte[] > NotifyList = null;
    public static Action<string> NotifyUIList = null;
    public static void  Notify(byte [] content)
    {
        if (NotifyList != null)
        {          
            NotifyList(content);
        }
    }
    public static void NotifyUI()
    {
        if (NotifyUIList != null) {
            NotifyUIList(string.Empty);
        }
        
    }
    
}
