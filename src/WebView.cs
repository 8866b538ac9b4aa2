using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain data holder for the four edge distances; equality compares all four fields, so two
/// separately built instances with the same numbers count as equal.
/// </summary>
[System.Serializable]
public class UniWebViewEdgeInsets
{

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }

    public int top;
    public int left;
    public int bottom;
    public int right;

    /// <summary>
    /// Hashes the sum of the four fields, so insets that are equal under Equals always share a
    /// hash. Different insets with the same total collide, e.g. (1,2,3,4) and (4,3,2,1) both hash
    /// 10.
    /// </summary>
    public override int GetHashCode()
    {
        return (top + left + bottom + right).GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // Requires the exact same runtime type, so a subclass instance never equals a base
        // instance even with matching fields.
        if (obj == null || GetType() != obj.GetType())
        {
            return false;
        }
        UniWebViewEdgeInsets objInset = (UniWebViewEdgeInsets) obj;
        return top == objInset.top && left == objInset.left && bottom == objInset.bottom && right == objInset.right;
    }

    public static bool operator ==(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
    {
        // ReferenceEquals is used instead of == so the null check does not call this operator
        // again and recurse.
        if (ReferenceEquals(inset1, null))
        {
            return ReferenceEquals(inset2, null);
        }
        return inset1.Equals(inset2);
    }

    public static bool operator !=(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
    {
        return !(inset1 == inset2);
    }
}

public struct UniWebViewMessage
{
	public UniWebViewMessage(string rawMessage) {
		this.rawMessage = rawMessage;
		var splits = rawMessage.Split(new[] {"://"}, System.StringSplitOptions.None);
		if (splits.Length >= 2)
		{
			this.scheme = splits[0];
			string rawURI = string.Empty;
			for(int i = 1; i < splits.Length; i ++) {
				rawURI += splits[i];
			}
			// Only the text between the first and second '?' is read as the query; anything after
			// a second '?' is dropped.
			var splits2 = rawURI.Split('?');
			this.path = splits2[0].TrimEnd('/');
			
			this.args = new Dictionary<string, string>();
			if (splits2.Length > 1) {
				var query = splits2[1];
				foreach (string item in query.Split('&')) {
					// A pair without '=' is skipped. For "k=a=b" only "a" is kept. A repeated key
					// keeps its last value.
					var splits4 = item.Split('=');
					if (splits4.Length > 1) {
						this.args[splits4[0]] = WWW.UnEscapeURL(splits4[1]);
					}
				}
			}
		}
		else
		{
			// On this path scheme, path and args stay at their defaults, so args is null rather
			// than empty.
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
		
	}
	
	public string rawMessage {get; private set;}
	public string scheme {get; private set;}
	public string path {get; private set;}
	public Dictionary<string, string> args {get; private set;}
}

public class WebView : MonoBehaviour
{
    public delegate void ExcuteJavaScriptFinishedDelegate(UniWebView webView, string result);

    public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);

    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

    public delegate void ReceiveShouldCloseDelegate(UniWebView webView);

    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

    public Camera m_camera;


    /// <summary>
    /// Visible area in Screen pixels; MyInsetsForScreenOreitation turns it into insets.
    /// </summary>
    public Vector2 m_showSize;
    public string m_url;
    private UniWebView m_webView;
    private bool m_isReLoad = false;
    /// <summary>
    /// Template lines filled by HtmlFileRead and consumed by SetHtmlString; null until HtmlFileRead
    /// is called.
    /// </summary>
    private List<string> html_loading;
    private string location_href_id = "location.href";
    private string loading_img_id = "loading_img";

    public LoadBeginDelegate OnLoadBengin;
    public LoadCompleteDelegate OnLoadComplete;

    public ReceivedMessageDelegate OnReceivedMessage;

    public ExcuteJavaScriptFinishedDelegate OnEcuteJavaScriptFinished;

    public ReceiveShouldCloseDelegate OnWebViewShouldClose;

    private void Awake()
    {
        // Adds the instance ID so that several WebView objects in one scene get distinct
        // GameObject names.
        this.gameObject.name = "webView" + this.gameObject.GetInstanceID();
    }

    private void Start()
    {
    }

    public void HtmlFileRead(string text)
    {
        this.html_loading = new List<string>();
        string data = text;
        var sr = new System.IO.StringReader(data);
        string line;
        // Reading stops at the first empty line as well as at end of text, so template lines after
        // a blank line are not stored.
        while (!string.IsNullOrEmpty(line = sr.ReadLine()))
        {
            this.html_loading.Add(line);
        }
        sr.Close();
    }

    public void Show(bool showtoolbar = false)
    {
        // The handlers are subscribed only when the UniWebView component is newly added, so
        // repeated Show calls reuse the existing subscriptions instead of adding duplicates.
        this.m_webView = this.GetComponent<UniWebView>();
        if (this.m_webView == null)
        {
            this.m_webView = this.gameObject.AddComponent<UniWebView>();
            this.m_webView.OnLoadBegin += this.MyLoadBegin;
            this.m_webView.OnLoadComplete += this.MyLoadComplete;
            this.m_webView.OnReceivedMessage += this.MyReceivedMessage;
            this.m_webView.OnEvalJavaScriptFinished += this.MyExcuteJavaScriptFinished;
            this.m_webView.InsetsForScreenOreitation += MyInsetsForScreenOreitation;
            this.m_webView.SetShowSpinnerWhenLoading(false);
        }
        // With no URL the component is still created and subscribed, but nothing is loaded.
        if (string.IsNullOrEmpty(this.m_url))
        {
            return;
        }
        this.m_webView.CleanCache();
        this.m_webView.url = this.m_url;
        this.m_webView.Load();
        if (showtoolbar)
        {
            this.m_webView.ShowToolBar(true);
        }
        // Clears the focus flag so a focus event that arrives right after loading does not trigger
        // an immediate Reload.
        this.m_isReLoad = false;
    }

    /// <summary>
    /// This overload also forwards the should-close event. It loads the filled template through
    /// LoadHTMLString only when the template has a location.href marker line; otherwise it falls
    /// back to loading m_url directly.
    /// </summary>
    public void Show(bool htmlstring, bool showtoolbar)
    {
        this.m_webView = this.GetComponent<UniWebView>();
        if (this.m_webView == null)
        {
            this.m_webView = this.gameObject.AddComponent<UniWebView>();
            this.m_webView.OnLoadBegin += this.MyLoadBegin;
            this.m_webView.OnLoadComplete += this.MyLoadComplete;
            this.m_webView.OnReceivedMessage += this.MyReceivedMessage;
            this.m_webView.OnWebViewShouldClose += this.MyWebViewShouldClose;
            this.m_webView.OnEvalJavaScriptFinished += this.MyExcuteJavaScriptFinished;
            this.m_webView.InsetsForScreenOreitation += MyInsetsForScreenOreitation;
            this.m_webView.SetShowSpinnerWhenLoading(false);
        }

        if (string.IsNullOrEmpty(this.m_url))
        {
            return;
        }
        this.m_webView.CleanCache();
        this.m_webView.url = this.m_url;
        var htmlString = string.Empty;
        bool location_href = false;
        this.SetHtmlString(ref htmlString, ref location_href, this.m_url);
        if (location_href)
        {
            this.m_webView.LoadHTMLString(htmlString, m_url);
        }
        else {
            this.m_webView.Load();
        }
        this.m_isReLoad = false;
    }

    private void SetHtmlString(ref string html,ref bool location_href, string url)
    {
        if (this.html_loading != null && this.html_loading.Count > 0)
        {
            var iLen = this.html_loading.Count;
            for (var i = 0; i < iLen; i++)
            {
                var line = this.html_loading[i];

                if (line.Trim().Equals(location_href_id))
                {
                    location_href = true;
                    line = line + "='" + url + "';";
                }
                else if (line.Trim().Contains(loading_img_id))
                {
                    string path="logo.png";
                    path = "jar:file://" + Application.dataPath + "!/assets/" + path;
                    line = "<img  src='" + path + "'/>";
                }
                // The first and last lines are appended without a preceding "\n", so the lines A,
                // B, C join as "A\nBC".
                if (i == 0 || i == iLen - 1)
                {
                    html = html + line;
                }
                else {
                    html = html + "\n" + line;
                }
        
        
            }
        }
    }

    public void GoBack()
    {
        if (this.m_webView == null)
        {
            return;
        }
        this.m_webView.GoBack();
    }

    /// <summary>
    /// Removes the component and nulls the field, so the next Show creates a new UniWebView and
    /// subscribes its handlers again.
    /// </summary>
    public void Close()
    {
        if (this.m_webView == null)
        {
            return;
        }
        this.m_webView.OnLoadBegin -= this.MyLoadBegin;
        this.m_webView.OnLoadComplete -= this.MyLoadComplete;
        this.m_webView.OnReceivedMessage -= this.MyReceivedMessage;
        this.m_webView.OnEvalJavaScriptFinished -= this.MyExcuteJavaScriptFinished;
        this.m_webView.InsetsForScreenOreitation += MyInsetsForScreenOreitation;
        this.m_webView.HideToolBar(false);
        this.m_webView.Hide();
        Destroy(this.m_webView);
        this.m_webView = null;
    }

    /// <summary>
    /// The flag toggles on each event that does not reload. Losing focus sets it, and the next
    /// focus gain then reloads and clears it. A focus gain while the flag is clear only sets it, so
    /// the focus gain after that one reloads.
    /// </summary>
    public void OnApplicationFocus(bool focusStatus)
    {
        if (this.m_isReLoad && focusStatus)
        {
            if (this.m_webView)
            {
                this.m_webView.Reload();
            }
            this.m_isReLoad = false;
        }
        else {
            this.m_isReLoad = true;
        }
    }
    /// <summary>
    /// Builds a call string where numeric arguments stay bare and all others are quoted with
    /// backslashes and quotes escaped. For example, ("f", {"1", "a\"b"}) evaluates f(1,"a\"b").
    /// Show must have run first, because m_webView is used without a null check.
    /// </summary>
    public void ExcuteJS(string funName, string[] funParms) 
    {
        var parms = string.Empty;
        for (int i = 0; funParms != null && i < funParms.Length; i++)
        {
            if (IsNumeric(funParms[i]))
            {
                parms += i == 0 ? funParms[i] : "," + funParms[i];
            }
            else {
                var escaped = funParms[i] == null ? funParms[i] : funParms[i].Replace("\\", "\\\\").Replace("\"", "\\\"");
                parms += i == 0 ? "\""+escaped+"\"" : ",\""+escaped+"\"";
            }
        }

        this.m_webView.EvaluatingJavaScript(funName + "("+parms+")");
    }

    /// <summary>
    /// "-3." and "+.5" count as numbers, while "1e5" and " 1" do not and are passed quoted.
    /// </summary>
    public static bool IsNumeric(string value)
    {
        // The pattern needs at least one digit, so "", "." and "-" are quoted.
        return System.Text.RegularExpressions.Regex.IsMatch(value, @"^[+-]?(\d+[.]?\d*|[.]\d+)$");
    }

    /// <summary>
    /// An empty or null scheme is ignored. Otherwise this needs m_webView from an earlier Show.
    /// </summary>
    public void AddMessageScheme(string scheme)
    {
        if (string.IsNullOrEmpty(scheme))
        {
            return;
        }
        this.m_webView.AddUrlScheme(scheme);
    }

    private void MyLoadBegin(UniWebView webView, string loadingUrl)
    {
        // The native view is shown at the start of every load, before any listener runs.
        webView.Show();
        if (OnLoadBengin != null)
        {
            OnLoadBengin(webView, loadingUrl);
        }
    }

    private void MyLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (OnLoadComplete != null)
        {
            OnLoadComplete(webView, success, errorMessage);
        }
    }

    private void MyReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        if (OnReceivedMessage != null)
        {
            OnReceivedMessage(webView, message);
        }
    }

    /// <summary>
    /// Returns true only when a listener is attached, after calling it; with no listener it reports
    /// false.
    /// </summary>
    private bool MyWebViewShouldClose(UniWebView webView)
    {
        if (OnWebViewShouldClose != null)
        {
            OnWebViewShouldClose(webView);
            return true;
        }
        return false;
    }

    private void MyExcuteJavaScriptFinished(UniWebView webView, string result)
    {
        if (this.OnEcuteJavaScriptFinished != null)
        {
            this.OnEcuteJavaScriptFinished.Invoke(webView, result);
        }
    }
    /// <summary>
    /// Rescales from Screen pixels into UniWebViewHelper dimensions, truncating each result to an
    /// int. For a 1080x1920 screen, m_showSize (1080,1600) and a helper size of 360x640, this gives
    /// top 106, left 0, right 360 and bottom 533.
    /// </summary>
    private UniWebViewEdgeInsets MyInsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        var top = (int)((Screen.height - m_showSize.y) / Screen.height * UniWebViewHelper.screenHeight);
        var left = (int)((Screen.width - m_showSize.x) / Screen.width * UniWebViewHelper.screenWidth);
        var right = (int)(m_showSize.x / Screen.width * UniWebViewHelper.screenWidth);
        var bottom = (int)(m_showSize.y / Screen.height * UniWebViewHelper.screenHeight);

        Debug.Log("UniWebViewHelper Size :" + UniWebViewHelper.screenHeight + ",  " + UniWebViewHelper.screenWidth);
        Debug.Log("Webview Size In Unity:" + top + "," + left + "," + bottom + " ," + right);
        return new UniWebViewEdgeInsets(top, left, bottom, right);
    }
}
