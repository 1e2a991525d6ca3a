// Stand-in for the UniWebView plugin (no browser here): a web view that fetches its page from the in-process web
// stand-in (WebServiceStandIn) and reports it through the plugin's events; a payment page's JSON answer is
// delivered as the "uniwebview://payment-result?..." message that the real page would send.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event PageStartedDelegate OnPageStarted;
    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public event MessageReceivedDelegate OnMessageReceived;
    public event ShouldCloseDelegate OnShouldClose;

    public Rect Frame { get; set; }
    bool closed;

    public void SetShowSpinnerWhileLoading(bool flag) { }

    public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        if (completionHandler != null) completionHandler();
        return true;
    }

    // Loads the page on a later frame: OnPageStarted, then OnPageFinished or OnPageErrorReceived.
    public void Load(string url, bool skipEncoding = false, string readAccessURL = null)
    {
        Engine.Post(() =>
        {
            if (this == null || closed) return;   // a closed view loads nothing
            if (OnPageStarted != null) OnPageStarted(this, url);
            WebServiceStandIn.Response response = WebServiceStandIn.Send("GET", url, null, null);
            if (this == null) return;
            if (response == null || response.connectionError)
            {
                string error = response != null && !string.IsNullOrEmpty(response.error) ? response.error : "Cannot connect to " + url;
                if (OnPageErrorReceived != null) OnPageErrorReceived(this, response != null && response.code != 0 ? (int)response.code : -1, error);
                return;
            }
            if (OnPageFinished != null) OnPageFinished(this, (int)response.code, url);
            string raw = PageMessage(response.text);
            if (raw != null && this != null && OnMessageReceived != null) OnMessageReceived(this, new UniWebViewMessage(raw));
        });
    }

    // Stand-in only: the user pressing the back button, which asks OnShouldClose whether to close.
    public bool PressBack()
    {
        bool close = OnShouldClose == null || OnShouldClose(this);
        if (close && this != null) closed = true;
        return close;
    }

    // A page whose JSON names a message ("message":"payment-result", ...) sends it as uniwebview://<message>?<fields>.
    static string PageMessage(string text)
    {
        if (string.IsNullOrEmpty(text) || !text.Contains("payment-result")) return null;
        JObject json;
        try { json = JObject.Parse(text); }
        catch (Exception) { return null; }
        var raw = new StringBuilder("uniwebview://payment-result");
        char sep = '?';
        foreach (var field in json.Properties())
        {
            if (field.Name == "message") continue;
            string value = field.Value.Type == JTokenType.Boolean ? ((bool)field.Value ? "true" : "false") : field.Value.ToString();
            raw.Append(sep).Append(Uri.EscapeDataString(field.Name)).Append('=').Append(Uri.EscapeDataString(value));
            sep = '&';
        }
        return raw.ToString();
    }
}

// A message sent by a page by navigating to scheme://path?key=value&...
public struct UniWebViewMessage
{
    public string Path { get; private set; }
    public Dictionary<string, string> Args { get; private set; }

    public UniWebViewMessage(string rawMessage) : this()
    {
        Args = new Dictionary<string, string>();
        int cut = rawMessage.IndexOf("://", StringComparison.Ordinal);
        string rest = cut >= 0 ? rawMessage.Substring(cut + 3) : rawMessage;
        int q = rest.IndexOf('?');
        Path = Uri.UnescapeDataString(q >= 0 ? rest.Substring(0, q) : rest);
        if (q < 0) return;
        foreach (string pair in rest.Substring(q + 1).Split('&'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string key = Uri.UnescapeDataString(eq >= 0 ? pair.Substring(0, eq) : pair);
            Args[key] = eq >= 0 ? Uri.UnescapeDataString(pair.Substring(eq + 1)) : "";
        }
    }
}

// Opens a page in the system browser.
public class UniWebViewSafeBrowsing
{
    readonly string url;
    UniWebViewSafeBrowsing(string url) { this.url = url; }
    public static UniWebViewSafeBrowsing Create(string url) { return new UniWebViewSafeBrowsing(url); }
    public void Show() { Application.OpenURL(url); }
}
