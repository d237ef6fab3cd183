/*
 * Holds static OAuth login settings. SetConfig must fill them before GetLoginURL builds an
 * authorize URL; until then GetLoginURL returns null.
 */
using Dallatix.Core;

public class EdmodoConfig
{
    public static string ClientId { get; private set; }
    public static string LoginRedirectURL { get; private set; }
    public static string LoginResponseType { get; private set; }
    public static string LoginScope { get; private set; }
    public static string LoginCallbackURLScheme { get; private set; }

    const string EdmodoLoginBaseURL = "https://api.edmodo.com/oauth/authorize?client_id={1}&redirect_uri={2}&response_type={3}&scope={4}";
    private static bool IsInitialized = false;

    public static string GetLoginURL()
    {
        if (IsInitialized)
        {
            // The URL template, the four stored settings and the callback scheme are passed to
            // GameUtil.CPStringReplace to produce the URL.
            return GameUtil.CPStringReplace(EdmodoLoginBaseURL, ClientId, LoginRedirectURL, LoginResponseType, LoginScope, GetLoginCallbackURLScheme());
        }
        return null;
    }

    public static void SetConfig(string clientId, string loginRedirectURL, string loginResponseType, string loginScope)
    {
        ClientId = clientId;
        LoginRedirectURL = loginRedirectURL;
        LoginResponseType = loginResponseType;
        LoginScope = loginScope;
        // Each SetConfig call overwrites all four values and marks the configuration ready.
        IsInitialized = true;
    }

    public static string GetLoginCallbackURLScheme()
    {
        return "nd-cg";
    }
}
