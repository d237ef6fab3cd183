using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The HTTP layer under NetworkManager: each method is a coroutine that sends one request with
/// UnityWebRequest and reports through one of its two callbacks. Any reply with a status below
/// 400 (including 3xx, which NetworkManager may follow) goes to the success callback as a
/// ServerResponse; a connection failure or a status of 400 and above goes to the failure
/// callback as an ErrorResponse. Header names are matched ignoring case.
/// </summary>
public static class Networking
{
    public static IEnumerator NetworkRequest(string method, string url, Dictionary<string, string> form, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        return NetworkRequest(method, url, form, null, onSuccess, onFailure);
    }

    /// <summary>
    /// A non-empty body is sent as JSON and the form is ignored. Otherwise the form is sent
    /// URL-encoded: in the body for POST and PUT, in the query string for other methods.
    /// </summary>
    public static IEnumerator NetworkRequest(string method, string url, Dictionary<string, string> form, string body, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        using (UnityWebRequest request = CreateRequest(method, url, form, body))
        {
            // Set by the admin question list calls; the header carries the user's token.
            if (GameDataCtx.needAuthorizationHeader)
            {
                request.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("USER_TOKEN", ""));
            }

            yield return request.SendWebRequest();

            Dictionary<string, List<string>> headers = GetResponseHeaders(request);
            if (IsFailed(request))
            {
                if (onFailure != null)
                {
                    onFailure(CreateErrorResponse(request, headers));
                }
                yield break;
            }

            ServerResponse serverResponse = new ServerResponse();
            serverResponse.statusCode = (int)request.responseCode;
            serverResponse.headers = headers;
            string text = request.downloadHandler.text;
            serverResponse.setServerResponse(text);
            // setServerResponse keeps the text only when it parses; callers read the raw text.
            serverResponse.serverResponseCode = text;

            if (onSuccess != null)
            {
                onSuccess(serverResponse);
            }
        }
    }

    public static IEnumerator DownloadImage(string url, Action<Texture> onSuccess, Action<ErrorResponse> onFailure)
    {
        return Download(UnityWebRequestTexture.GetTexture(url), request => DownloadHandlerTexture.GetContent(request), onSuccess, onFailure);
    }

    public static IEnumerator DownloadAudio(string url, Action<AudioClip> onSuccess, Action<ErrorResponse> onFailure)
    {
        return Download(UnityWebRequestMultimedia.GetAudioClip(url, AudioType.UNKNOWN), DownloadHandlerAudioClip.GetContent, onSuccess, onFailure);
    }

    private static IEnumerator Download<T>(UnityWebRequest request, Func<UnityWebRequest, T> getContent, Action<T> onSuccess, Action<ErrorResponse> onFailure)
    {
        using (request)
        {
            yield return request.SendWebRequest();

            if (IsFailed(request))
            {
                if (onFailure != null)
                {
                    onFailure(CreateErrorResponse(request, GetResponseHeaders(request)));
                }
                yield break;
            }

            if (onSuccess != null)
            {
                onSuccess(getContent(request));
            }
        }
    }

    private static UnityWebRequest CreateRequest(string method, string url, Dictionary<string, string> form, string body)
    {
        bool hasBody = !string.IsNullOrEmpty(body);
        bool isFormInBody = method == "POST" || method == "PUT";
        string encodedForm = EncodeForm(form);

        if (!hasBody && !isFormInBody && encodedForm.Length > 0)
        {
            url += (url.Contains("?") ? "&" : "?") + encodedForm;
        }

        UnityWebRequest request = new UnityWebRequest(url, method);
        request.downloadHandler = new DownloadHandlerBuffer();

        if (hasBody)
        {
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
            request.SetRequestHeader("Content-Type", "application/json");
        }
        else if (isFormInBody)
        {
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(encodedForm));
            request.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
        }

        return request;
    }

    private static string EncodeForm(Dictionary<string, string> form)
    {
        if (form == null || form.Count == 0)
        {
            return "";
        }

        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, string> kv in form)
        {
            pairs.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value ?? ""));
        }
        return string.Join("&", pairs.ToArray());
    }

    private static bool IsFailed(UnityWebRequest request)
    {
        return request.result != UnityWebRequest.Result.Success;
    }

    private static Dictionary<string, List<string>> GetResponseHeaders(UnityWebRequest request)
    {
        Dictionary<string, List<string>> headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders = request.GetResponseHeaders();
        if (responseHeaders != null)
        {
            foreach (KeyValuePair<string, string> kv in responseHeaders)
            {
                headers[kv.Key] = new List<string>() { kv.Value };
            }
        }
        return headers;
    }

    private static ErrorResponse CreateErrorResponse(UnityWebRequest request, Dictionary<string, List<string>> headers)
    {
        ErrorResponse errorResponse = new ErrorResponse();
        errorResponse.result = false;
        errorResponse.message = request.error;
        errorResponse.type = request.result.ToString();
        errorResponse.statusCode = (int)request.responseCode;
        errorResponse.headers = headers;
        return errorResponse;
    }
}
