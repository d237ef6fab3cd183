// Stand-in for UniWebView's UniWebView component (a native in-app web view), as src calls it. There
// is no web view here: settings are kept, Load records the URL and prints it, Show/UpdateFrame only
// record; no page loads, so OnPageFinished and OnMessageReceived are never raised by this stand-in.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);

    public event PageFinishedDelegate OnPageFinished;
    public event MessageReceivedDelegate OnMessageReceived;

    private readonly System.Collections.Generic.List<string> urlSchemes = new System.Collections.Generic.List<string> { "uniwebview" };
    private string url;
    private bool isShowing;
    private bool backButtonEnabled = true;
    private bool zoomEnabled;
    private bool showToolbar;
    private bool bouncesEnabled = true;
    private bool loadWithOverviewMode;
    private bool showSpinnerWhileLoading = true;

    public RectTransform ReferenceRectTransform { get; set; }

    public Color BackgroundColor { get; set; } = Color.white;

    public static void ClearCookies()
    {
        Debug.Log("UniWebView: ClearCookies");
    }

    public void AddUrlScheme(string scheme)
    {
        if (!urlSchemes.Contains(scheme))
        {
            urlSchemes.Add(scheme);
        }
    }

    public void SetBackButtonEnabled(bool enabled)
    {
        backButtonEnabled = enabled;
    }

    public void SetZoomEnabled(bool enabled)
    {
        zoomEnabled = enabled;
    }

    public void SetShowToolbar(bool show, bool animated = false, bool onTop = true, bool adjustInset = false)
    {
        showToolbar = show;
    }

    public void SetBouncesEnabled(bool enabled)
    {
        bouncesEnabled = enabled;
    }

    public void SetLoadWithOverviewMode(bool flag)
    {
        loadWithOverviewMode = flag;
    }

    public void SetShowSpinnerWhileLoading(bool flag)
    {
        showSpinnerWhileLoading = flag;
    }

    public void UpdateFrame()
    {
    }

    public void Load(string url)
    {
        this.url = url;
        Debug.Log("UniWebView: Load " + url);
    }

    public bool Show()
    {
        isShowing = true;
        return true;
    }
}
