/*
 * Base component for paged content channels. The static Current property points to the active
 * channel. Subclasses fetch text with the Request_impl coroutine, set maxCount, and override
 * ShowElement. ShowList calls ShowElement once per index of the current page, and NextPage and
 * PrePage move between pages before redrawing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class IChannel : MonoBehaviour
{
    public static IChannel Current { get; private set; }

    public int currentPage;
    public int maxCount;

    public static void ChangeChannel(IChannel channel)
    {
        Current = channel;
    }

    /// <summary>
    /// When the download reports an error, only a warning is logged and the callback never runs.
    /// </summary>
    protected static IEnumerator Request_impl(string url, Action<string> action)
    {
        var www = new WWW(url);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning(www.error);
            www.Dispose();
            yield break;
        }

        action(www.text);
        www.Dispose();
    }
    protected virtual void ShowElement(int index) { }
    public void ShowList()
    {
        // With CountPerPage 10 and currentPage 2, indices 20 through 29 are shown, even when they
        // run past maxCount.
        int startIndex = currentPage * WebTools.CountPerPage;
        int startEnd = (currentPage + 1) * WebTools.CountPerPage;

        for (int i = startIndex;i < startEnd; i++)
        {
            ShowElement(i);
        }
    }
    
    public void NextPage()
    {
        int next = currentPage + 1;
        // The page moves only if the next page starts before maxCount: with 25 items and 10 per
        // page, page 2 starts at 20 and is allowed, but page 3 starts at 30 and is not.
        if (next * WebTools.CountPerPage >= maxCount)
            return;

        currentPage = next;

        ShowList();
    }

    public void PrePage()
    {
        // Page 0 is the lower bound.
        if (currentPage < 1)
            return;

        currentPage--;

        ShowList();
    }
}
