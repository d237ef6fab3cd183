using System.Collections;
using UnityEngine;

/// <summary>
/// The in-app browser: one UniWebView on this object, shown over the screen for a URL and closed
/// again by its user (for example when a login callback message arrives).
/// </summary>
public class UniWebViewController : MonoBehaviour
{
    private UniWebView uniWebViewObj;

    /// <summary>
    /// The view of the page being shown, or null when none is open. Callers add URL schemes and
    /// message handlers to it right after ShowWebViewWithURL.
    /// </summary>
    public UniWebView UniWebViewObj
    {
        get { return uniWebViewObj; }
    }

    public void ShowWebViewWithURL(string url)
    {
        CloseWebView();

        uniWebViewObj = gameObject.AddComponent<UniWebView>();
        uniWebViewObj.SetShowToolbar(true);
        StartCoroutine(LoadAndShowCoroutine(uniWebViewObj, url));
    }

    public void CloseWebView()
    {
        StopAllCoroutines();
        if (uniWebViewObj != null)
        {
            Destroy(uniWebViewObj);
            uniWebViewObj = null;
        }
    }

    /// <summary>
    /// The page is loaded one frame later, so that the caller's URL schemes are added before Load,
    /// as UniWebView requires.
    /// </summary>
    private IEnumerator LoadAndShowCoroutine(UniWebView webView, string url)
    {
        yield return null;

        webView.Load(url);
        webView.Show();
    }
}
