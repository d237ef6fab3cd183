using System.IO;
using UnityEngine;
using Dallatix.Core;

/// <summary>
/// Constants of the game: server addresses, local file paths, UI colours and fixed keys.
/// Addresses of the game's own server are built from the applied GameConfig, so they follow the
/// config set; paths are built from Application's folders when they are read.
/// </summary>
public static class GameDataConstant
{
    /// <summary>
    /// Kind of manager that sends a NetworkManager request.
    /// </summary>
    public enum ManagerType
    {
        Unknown,
    }

    #region Server API

    /// <summary>
    /// Base of every API path ("version", "user/login", ...), ending in "/". The API lives under
    /// "/api/" of the config's BaseURL, beside "/api/analytics" (PLLogAnalyticsDetails). While
    /// logged in to a teacher's intranet classroom, the calls go to that classroom's server.
    /// </summary>
    public static string APIBaseURL
    {
        get
        {
            if (GameDataCtx.selectedCollaborationCourseDetails != null && Singleton<AccountManager>.Instance.IsUseIntranetLogin)
            {
                return GameDataCtx.selectedCollaborationCourseDetails.baseUrl + "/api/";
            }
            return GameConfig.BaseURL + "/api/";
        }
    }

    /// <summary>
    /// Level data by level key (the key is appended), and all levels; development calls only.
    /// </summary>
    public static string GetLevelURL
    {
        get { return APIBaseURL + "level/"; }
    }

    public static string GetAllLevelURL
    {
        get { return APIBaseURL + "level/all"; }
    }

    /// <summary>
    /// loginType sent with user/login and user/register; the same tags as
    /// GameConfig.GetRuntimeGameModeStringForAPI gives for the two modes.
    /// </summary>
    public const string LoginTypeString_LC = "lc";
    public const string LoginTypeString_MERS = "mers";

    /// <summary>
    /// Campaign code of the 2019 coding party: the product tag in API calls, the campaign code in
    /// the version reply and the special-event key of its trial logs (its certificate page is
    /// "/cert/coding-party-2019/").
    /// </summary>
    public const string codingPartyKey2019 = "coding-party-2019";

    #endregion

    #region Web pages

    /// <summary>
    /// Appended to CodingGalaxyWebBaseURL for the external-link call log; GameUtil.CPStringReplace
    /// fills {1} source tag, {2} escaped target URL, {3} action, {4} user UUID.
    /// </summary>
    public const string ExternalURLCallLogRedirectFormatSuffix = "el/{1}/?url_type=link&call_to={2}&action={3}&user_id={4}";

    /// <summary>
    /// The forgot-password page of the classroom site, in the current language.
    /// </summary>
    public static string ForgotPasswordUrl
    {
        get { return GameManager.GetForgetPasswordWebURL(); }
    }

    /// <summary>
    /// Production counterpart of the debug certificate link (GameConfig.BaseURL +
    /// "/cert/coding-party-2019/?uid=") on the production set's BaseURL; the UUID is appended.
    /// </summary>
    public const string CpGetCertPRODURLBase = "https://coding.example/cert/coding-party-2019/?uid=";

    // Pages outside the app. Nothing in the code gives their addresses, so these are placeholders.
    public const string AboutUsUrl = "https://example.com/about-us";
    public const string GetSupportUrl = "https://example.com/support";
    public const string LCGetFullVersionURL = "https://example.com/learning-center/full-version";
    public const string LCJoinExplorerProgramURL = "https://example.com/learning-center/explorer-program";
    public const string LCBoxsetPricingURL = "https://example.com/learning-kit/pricing";
    public const string HOCGetCertURL = "https://example.com/hour-of-code/certificate";
    public const string arTrackerImageUrl = "https://example.com/ar-tracker-image";

    /// <summary>
    /// Play link of a shared creative-space mission, shown as a QR code; the mission's uniqueId is
    /// appended.
    /// </summary>
    public const string CREATIVE_SPACE_QRCODE_URL = "https://example.com/creative-space/mission/";

    #endregion

    #region Local files

    /// <summary>
    /// Folder of the downloaded terms and privacy pages (<lang code>.html); the TNCPP package is
    /// unzipped into persistentDataPath.
    /// </summary>
    public static string LocalTNCPPFolderPath
    {
        get { return Path.Combine(Application.persistentDataPath, "TNCPP"); }
    }

    /// <summary>
    /// The bundled PLLog database and its writable copy, named as DBCommonManager names them.
    /// </summary>
    public static string StreamingAssetsPLLogDBPath
    {
        get { return $"{Application.streamingAssetsPath}/{FrameworkConstant.PLLogDBName}"; }
    }

    public static string LocalPLLogDBPath
    {
        get { return $"{Application.persistentDataPath}/{FrameworkConstant.PLLogDBName}"; }
    }

    /// <summary>
    /// Bundled stage images: a zip holding "Resources/<lang>/images/...", copied to
    /// persistentDataPath and unzipped there.
    /// </summary>
    public static string StreamingAssetsStageImagesZipPath
    {
        get { return Path.Combine(Application.streamingAssetsPath, "StageImages.zip"); }
    }

    public static string LocalStageImagesZipPath
    {
        get { return Path.Combine(Application.persistentDataPath, "StageImages.zip"); }
    }

    /// <summary>
    /// Bundled level-details JSON files, unzipped into the local JSON "LevelDetails" folder.
    /// </summary>
    public static string StreamingAssetsLevelDetailsJSONsZipPath
    {
        get { return Path.Combine(Application.streamingAssetsPath, "LevelDetails.zip"); }
    }

    /// <summary>
    /// The same content as loose files under StreamingAssets, fetched by URL (WebGL); the file
    /// name, or the language folder and image path, is appended.
    /// </summary>
    public static string WebGLLevelDetailsJSONFolderPath
    {
        get { return Application.streamingAssetsPath + "/LevelDetails/"; }
    }

    public static string WebGLStageImagesResourcesFolderPath
    {
        get { return Application.streamingAssetsPath + "/Resources/"; }
    }

    #endregion

    #region Settings

    /// <summary>
    /// Whether the MERS login starts the socket before loading the level map.
    /// </summary>
    public static bool useSocket = true;

    /// <summary>
    /// Seconds between two letters of the typewriter texts.
    /// </summary>
    public static float typeWriterDelay = 0.05f;

    /// <summary>
    /// Largest day count shown as "N days ago"; older dates are shown as dates.
    /// </summary>
    public const int DefaultMaxComparativeDateTimeInDayUnit = 6;

    #endregion

    #region Colours

    public static readonly Color whiteColor = Color.white;
    public static readonly Color redColor = new Color(0.8784314f, 0.1882353f, 0.2431373f);
    public static readonly Color blueColor = new Color(0.1843137f, 0.5019608f, 0.8392157f);
    public static readonly Color functionBrownColor = new Color(0.5490196f, 0.3529412f, 0.2f);
    public static readonly Color onlineGreenColor = new Color(0.3019608f, 0.7843137f, 0.3019608f);
    public static readonly Color offlineRedColor = new Color(0.8784314f, 0.1882353f, 0.2431373f);
    public static readonly Color BlueColor_BtnIcon = new Color(0.1843137f, 0.5019608f, 0.8392157f);
    public static readonly Color LightGreyColor = new Color(0.8f, 0.8f, 0.8f);
    public static readonly Color GreyColor = new Color(0.6f, 0.6f, 0.6f);

    #endregion
}
