// Stand-in for UniWebView's UniWebViewMessage: what the web view hands to OnMessageReceived when a
// page navigates to one of its URL schemes ("scheme://path?key=value&..."): RawMessage is that URL,
// Args its arguments. The UniWebView stand-in loads no pages, so it never makes one.
using System.Collections.Generic;

public struct UniWebViewMessage
{
    public string RawMessage { get; }

    public Dictionary<string, string> Args { get; }
}
