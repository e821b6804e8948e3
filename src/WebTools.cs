using UnityEngine;

public class WebTools {
    private static readonly string MainURL = "http://api.videoservice.example/";

    public static readonly int CountPerPage = 8;

    /// <summary>
    /// Plain concatenation: the base already ends with a slash, so subPath should not start with
    /// one.
    /// </summary>
    public static string GetURL(string subPath) {
        return string.Format("{0}{1}", MainURL, subPath);
    }
}
