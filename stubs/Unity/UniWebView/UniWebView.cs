// Stand-in for the UniWebView plug-in's component (a native web view). There is no browser here:
// it keeps the page it is given, logs what it is asked to do, and reports a load as begun and
// complete. UniWebViewHelper, UniWebViewEdgeInsets and UniWebViewMessage are the project's own.
using UnityEngine;

public enum UniWebViewOrientation
{
    Portrait,
    LandScape
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    public event LoadBeginDelegate OnLoadBegin;
    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

    public string url { get; set; }

    public string html { get; private set; }

    public bool shown { get; private set; }

    public void SetShowSpinnerWhenLoading(bool show)
    {
    }

    public void CleanCache()
    {
    }

    public void Load()
    {
        Debug.Log("[webview] load " + url);
        OnLoadBegin?.Invoke(this, url);
        OnLoadComplete?.Invoke(this, true, null);
    }

    public void LoadHTMLString(string htmlString, string baseUrl)
    {
        html = htmlString;
        Debug.Log("[webview] html for " + baseUrl);
        OnLoadBegin?.Invoke(this, baseUrl);
        OnLoadComplete?.Invoke(this, true, null);
    }

    public void Reload()
    {
        Load();
    }

    public void ShowToolBar(bool animate)
    {
    }

    public void HideToolBar(bool animate)
    {
    }

    public void Show()
    {
        shown = true;
    }

    public void Hide()
    {
        shown = false;
    }

    public void GoBack()
    {
    }

    public void EvaluatingJavaScript(string javaScript)
    {
        Debug.Log("[webview] js " + javaScript);
        OnEvalJavaScriptFinished?.Invoke(this, "");
    }

    public void AddUrlScheme(string scheme)
    {
    }

    /// <summary>What the page would send: a "scheme://path?a=b" message.</summary>
    public void Receive(string message)
    {
        OnReceivedMessage?.Invoke(this, new UniWebViewMessage(message));
    }

    /// <summary>The page's close button.</summary>
    public bool Close()
    {
        return OnWebViewShouldClose == null || OnWebViewShouldClose(this);
    }
}
