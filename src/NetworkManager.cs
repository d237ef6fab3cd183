/*
 * Sends HTTP requests as coroutines through Networking and delivers each result to a pair of
 * success and failure callbacks. The verb helpers (POST, GET, PUT, DELETE) only fill in the method
 * and pass either no body or no parameters, and all of them end in the nine-argument Request. That
 * method may append the app version to the URL, logs the request, then starts the coroutine and
 * returns at once. Every response, good or failed, first goes through needErrorCodeHandler. It
 * follows 301, 303 and 307 statuses to the URL in the "redirection" header, so the callbacks see
 * only the final response of a redirect chain. The class also keeps a login token in PlayerPrefs
 * and offers a reachability probe that records its outcome in isNetworkStable.
 */
using System;
using System.Collections.Generic;
using Dallatix;
using static GameDataConstant;
using UnityEngine;

public class NetworkManager : LogableMonoBahaviour
{
    /// <summary>
    /// Set by NetworkStatus: true after a response below 400, false after a higher status or a
    /// failed request.
    /// </summary>
    bool isNetworkStable;
    /// <summary>
    /// Stores the token under "USER_TOKEN" in PlayerPrefs, so it survives app restarts until it is
    /// overwritten.
    /// </summary>
    public void setToken(string token)
    {
        PlayerPrefs.SetString("USER_TOKEN", token);
    }

    public string getToken()
    {
        // Unity returns an empty string when no token has been stored yet.
        return PlayerPrefs.GetString("USER_TOKEN");
    }

    /// <summary>
    /// Passes a null body, so only the parameter dictionary is sent with the POST.
    /// </summary>
    public void PostRequest(ManagerType managerTye, string url, Dictionary<string, string> wwwParams, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, bool isAddVersion = true)
    {
        Request(managerTye, "POST", url , wwwParams, onDownloadSuccess, onDownloadFailure, isAddVersion);
    }

    public void PostRequest(ManagerType managerTye, string url,  string body ,Dictionary<string, string> wwwParams, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, bool isAddVersion = true)
    {
        Request(managerTye, "POST", url, wwwParams, body, onDownloadSuccess, onDownloadFailure, isAddVersion);
    }

    public void GetRequest(ManagerType managerTye, string url, Dictionary<string, string> wwwParams, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, bool isAddVersion = true)
    {
        Request(managerTye, "GET", url, wwwParams, onDownloadSuccess, onDownloadFailure, isAddVersion);
    }

    public void GetRequest(ManagerType managerTye, string url, string body, Dictionary<string, string> wwwParams, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, bool isAddVersion = true)
    {
        Request(managerTye, "GET", url, wwwParams, body,onDownloadSuccess, onDownloadFailure, isAddVersion);
    }

    /// <summary>
    /// Passes null parameters; the core Request swaps them for an empty dictionary before sending.
    /// </summary>
    public void PutRequest(ManagerType managerTye, string url, string body, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, bool isAddVersion = true)
    {
        Request(managerTye, "PUT", url, null, body, onDownloadSuccess, onDownloadFailure, isAddVersion);
    }

    public void PutRequest(ManagerType managerTye, string url, Dictionary<string, string> wwwParams, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, bool isAddVersion = true)
    {
        Request(managerTye, "PUT", url, wwwParams, onDownloadSuccess, onDownloadFailure, isAddVersion);
    }

    public void DeleteRequest(ManagerType managerTye, string url, Dictionary<string, string> wwwParams, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, bool isAddVersion = true)
    {
        Request(managerTye, "DELETE", url, wwwParams, onDownloadSuccess, onDownloadFailure, isAddVersion);
    }
    
    /// <summary>
    /// Issues the same GET as GetRequest. Redirect statuses are followed by needErrorCodeHandler,
    /// not by this method.
    /// </summary>
    public void RedirectGetRequest(ManagerType managerTye, string url, Dictionary<string, string> wwwParams, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, bool isAddVersion = true)
    {
        Request(managerTye, "GET", url, wwwParams, onDownloadSuccess, onDownloadFailure, isAddVersion);
    }

    public void Request(ManagerType managerTye, string method, string url, Dictionary<string, string> wwwParams, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, bool isAddVersion)
    {
        // Overloads without callFromDB always pass false for it.
        Request(false, managerTye, method, url, wwwParams, null,onDownloadSuccess, onDownloadFailure, isAddVersion);
    }

    public void Request(ManagerType managerTye, string method, string url, Dictionary<string, string> wwwParams, string body, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, bool isAddVersion)
    {
        Request(false, managerTye, method, url, wwwParams, body, onDownloadSuccess, onDownloadFailure, isAddVersion);
    }

    /// <summary>
    /// Core request path; the callbacks run later, when the coroutine finishes, never during this
    /// call.
    /// </summary>
    public void Request(bool callFromDB, ManagerType managerTye, string method, string url, Dictionary<string, string> wwwParams, string body,  Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, bool isAddVersion)
    {
        // With isAddVersion, the version becomes a query parameter. For example, "/items?id=3"
        // becomes "/items?id=3&v=" plus Application.version, while "/items" gets "?v=" instead.
        if (isAddVersion) {
            if (url.Contains("?")) {
                url = url + "&v=" + Application.version;
            } else {
                url = url + "?v=" + Application.version;
            }
        }
        
        string logStr = "[Request] Url = " + url;
        if (wwwParams != null) {
            logStr += " ; wwwParams : ";
            List<string> paramsList = new List<string>();
            foreach (KeyValuePair<string, string> kv in wwwParams) {
                paramsList.Add(kv.Key + " = " + kv.Value);
            }

            string paramsListStr = string.Join(" , ", paramsList.ToArray()) ;
            logStr += paramsListStr;
        } else {
            logStr += " ; wwwParams : <null> ";
            // A null dictionary is replaced here, after logging, so Networking.NetworkRequest
            // always receives a non-null parameter dictionary.
            wwwParams = new Dictionary<string, string>();
        }

        logStr += " ; body = " + body;
        
        Debug.Log(logStr);
        
  
        try {
            // serverResponseCode holds the raw response text, which is why it is logged when
            // present.
            StartCoroutine(Networking.NetworkRequest(method, url, wwwParams, body, (serverResponse) => {   
                if (serverResponse.serverResponseCode != null) {
                    Debug.Log("[Response] Success, status code = " + serverResponse.statusCode + ", server response code = " + serverResponse.serverResponseCode);
                } else {
                    Debug.Log("[Response] Success, status code = " + serverResponse.statusCode + ", server response code is null");
                }

                // A true result means a redirect request was started and will report to the same
                // callbacks, so the 3xx response itself is not passed on.
                if (!needErrorCodeHandler(serverResponse.statusCode, serverResponse.headers, onDownloadSuccess, onDownloadFailure)) {
                    onDownloadSuccess(serverResponse);
                }
            }, (errorResponse) => {
                Debug.Log("[Response] Fail, status code = " + errorResponse.statusCode);
                
                // Failures carrying 301, 303 or 307 are also followed as redirects rather than
                // reported.
                if (!needErrorCodeHandler(errorResponse.statusCode, errorResponse.headers, onDownloadSuccess, onDownloadFailure)) {
                    onDownloadFailure(errorResponse);
                }
            }));
        } catch (NullReferenceException) {
            
        }
    }

    /// <summary>
    /// Thin wrapper: the Networking coroutine does the download and calls the given callbacks
    /// itself.
    /// </summary>
    public void DownloadAudio(string url, Action<AudioClip> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure) {
        StartCoroutine( Networking.DownloadAudio (url, onDownloadSuccess, onDownloadFailure ) );

    }
    
    public void DownloadImage(string url, Action<Texture> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure) {
        StartCoroutine( Networking.DownloadImage (url, onDownloadSuccess, onDownloadFailure ) );

    }

    /// <summary>
    /// Reachability probe. A status of 200 or 302 reports true and 404 reports false; a failed
    /// request always reports false.
    /// </summary>
    public void NetworkStatus(string method, string url, Action<bool> networkStatus)
    {
        StartCoroutine(

            Networking.NetworkRequest(method, url, null, success =>
            {

                if (success.statusCode < 400)
                {

                    isNetworkStable = true;

                    networkStatus(true);
                    return;
                }

                isNetworkStable = false;

                networkStatus(false);
                return;
            }, failure =>
            {

                isNetworkStable = false;

                networkStatus(false);

                return;
            })
            );
    }

    /// <summary>
    /// Returns true only when the status is 301, 303 or 307, the headers hold "redirection", and
    /// the follow-up coroutine was started. The follow-up is always a GET with no parameters and no
    /// body, whatever the first request used. Its response comes back through this same method, so
    /// each further redirect in a chain is handled the same way before the caller's callbacks run.
    /// </summary>
    private bool needErrorCodeHandler(int statusCode, Dictionary<string, List<string>> headers, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure) {
        switch (statusCode) {
            case 301 :
            case 303 :
            case 307 :
                Debug.Log ("Handling status Code "+statusCode);
                string redirectUrl = "";
                
                List<string> url = null;
                if (headers.TryGetValue("redirection", out url)) {
                    // Only the first value of the "redirection" header is used as the target URL.
                    redirectUrl = url[0];
                
                    Debug.Log ("[Request] Handling redirection Code " + redirectUrl);
                
                    try {
                    StartCoroutine(Networking.NetworkRequest("GET", redirectUrl, null, (serverResponse) => {   
                        if (serverResponse.serverResponseCode != null) {
                            Debug.Log("[Response] Success, status code = " + serverResponse.statusCode + ", server response code = " + serverResponse.serverResponseCode);
                        } else {
                            Debug.Log("[Response] Success, status code = " + serverResponse.statusCode + ", server response code is null");
                        }

                        if (!needErrorCodeHandler(serverResponse.statusCode, serverResponse.headers, onDownloadSuccess, onDownloadFailure)) {
                            onDownloadSuccess(serverResponse);
                        }
                    }, (errorResponse) => {
                        Debug.Log("[Response] Fail, status code = " + errorResponse.statusCode);
                        
                        if (!needErrorCodeHandler(errorResponse.statusCode, errorResponse.headers, onDownloadSuccess, onDownloadFailure)) {
                            onDownloadFailure(errorResponse);
                        }
                    }));
                
                        // Reached only after StartCoroutine succeeds, so a swallowed exception
                        // falls through and returns false.
                        return true;
                    } catch (NullReferenceException) {

                    }
                }
                // Without the "redirection" header the 3xx response is not followed, and the
                // caller delivers it as-is.
                break;
            default:
                break;
        } 
        return false; 
    }
}
