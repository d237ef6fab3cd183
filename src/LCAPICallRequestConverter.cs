/*
 * Builds the request for each server call the game makes and hands it to the inherited
 * networkManager. Each call fires a GET, POST or PUT to GameDataConstant.APIBaseURL or another
 * configured address, and results reach the caller only through the success and failure callbacks
 * passed along. Bodies are either a string-to-string dictionary or a SimpleJSON object serialized
 * to one string. Most of them carry the session token and device unique id read from the shared
 * AccountManager singleton, and several read LanguageManager, GameConfig or GameDataCtx state. The
 * private builders at the end turn stored EntireTrial records into JSON for the result, sync,
 * logout and ARBG calls.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using SimpleJSON;
using Dallatix.Core;

/// <summary>
/// Derives from APICallRequestConverterBase, which supplies networkManager and the base PostPLLog
/// used below; no method here returns data directly, everything arrives through callbacks.
/// </summary>
public class LCAPICallRequestConverter : APICallRequestConverterBase
{
    #region Version
    public override void VersionCheck(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        var langCode = LanguageManager.GetCurrentLangCodeForAPI(true);
        // The platform value is a fixed string sent whatever device runs the app, while os_ver
        // comes from the runtime.
        string platform = "android-google-play";
        // Only an IsFirstInstall of exactly 1 gives "true"; any other value, including 0, sends
        // "false". Both are lowercased because bool.ToString yields "True" or "False".
        var isFirstTime = Singleton<AccountManager>.instance.IsFirstInstall == 1 ? true.ToString().ToLower() : false.ToString().ToLower();

        // Dictionary.Add throws on a repeated key, so each field name may be added only once in
        // this and every other dictionary body in this class.
        Dictionary<string, string> versionDetails = new Dictionary<string, string>();
        versionDetails.Add("os_ver", SystemInfo.operatingSystem);
        versionDetails.Add("appVersion", Application.version);
        versionDetails.Add("platform", platform);
        versionDetails.Add("lang", langCode);
        versionDetails.Add("appBundleID", GameUtil.GetRuntimeBundleId());
        versionDetails.Add("isFirstTime", isFirstTime);

        print(GameDataConstant.APIBaseURL + "version");
        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "version", versionDetails, onDownloadSuccess, onDownloadFailure);
    }
    #endregion

    #region Level
    public override void GetLevelFromServerDevelopment(string level, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        // The level string is appended with no separator or escaping, so it must already be in URL
        // form; for example "3" yields GetLevelURL + "3".
        var url = GameDataConstant.GetLevelURL + level;
        print("level::" + level);
        print("url::" + url);
        networkManager.GetRequest(GameDataConstant.ManagerType.Unknown, url, null, onDownloadSuccess, onDownloadFailure);
    }
    public override void GetAllLevels(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        // Fixed address with no token or parameters, so the same list is requested for every user.
        networkManager.GetRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.GetAllLevelURL, null, onDownloadSuccess, onDownloadFailure);
    }
    #endregion

    #region User Login
    public override void UserLogin(string username, string password, string loginType, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        // Sends the credentials plus the token currently held on AccountManager under guestToken
        // and the device uniqueID; userType is always "student".
        Dictionary<string, string> loginDetails = new Dictionary<string, string>();
        loginDetails.Add("username", username);
        loginDetails.Add("password", password);
        loginDetails.Add("loginType", loginType);
        loginDetails.Add("userType", "student");
        loginDetails.Add("guestToken", Singleton<AccountManager>.instance.Token);
        loginDetails.Add("uniqueID", Singleton<AccountManager>.instance.UniqueId);

        print("uniqueID:::" + Singleton<AccountManager>.instance.UniqueId);

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/login", loginDetails, onDownloadSuccess, onDownloadFailure);

    }


    /// <summary>
    /// Builds the same six fields as UserLogin and differs only in the endpoint, so a field added
    /// to one usually belongs in the other.
    /// </summary>
    public override void Register(string username, string password, string loginType, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        Dictionary<string, string> loginDetails = new Dictionary<string, string>();
        loginDetails.Add("username", username);
        loginDetails.Add("password", password);
        loginDetails.Add("loginType", loginType);
        loginDetails.Add("userType", "student");
        loginDetails.Add("guestToken", Singleton<AccountManager>.instance.Token);
        loginDetails.Add("uniqueID", Singleton<AccountManager>.instance.UniqueId);

        print("uniqueID:::" + Singleton<AccountManager>.instance.UniqueId);

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/register", loginDetails, onSuccess, onFailure);
    }


    /// <summary>
    /// Token-based login: the caller's accessToken goes under "token", with the current token as
    /// guestToken and the uniqueID; no username or password is sent.
    /// </summary>
    public override void EdmodoUserLogin(string accessToken, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        Dictionary<string, string> loginDetails = new Dictionary<string, string>();
        loginDetails.Add("token", accessToken);
        loginDetails.Add("guestToken", Singleton<AccountManager>.instance.Token);
        loginDetails.Add("uniqueID", Singleton<AccountManager>.instance.UniqueId);
        print("uniqueID:::" + Singleton<AccountManager>.instance.UniqueId);
        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/login/edmodo", loginDetails, onSuccess, onFailure);
    }

    /// <summary>
    /// Auth-code login: the code goes under auth_code, alongside the same guestToken and uniqueID
    /// fields as the other logins.
    /// </summary>
    public override void GoogleLogin(string authCode, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        Dictionary<string, string> loginDetails = new Dictionary<string, string>();
        loginDetails.Add("auth_code", authCode);
        loginDetails.Add("guestToken", Singleton<AccountManager>.instance.Token);
        loginDetails.Add("uniqueID", Singleton<AccountManager>.instance.UniqueId);
        print("uniqueID:::" + Singleton<AccountManager>.instance.UniqueId);
        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/login/google", loginDetails, onSuccess, onFailure);
    }

    public override void UserLogout(List<EntireTrial> entireTrialList, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        // The body is built as JSON rather than a dictionary because resultList is a nested array,
        // not a flat string field.
        var rootNode = new JSONClass();
        rootNode["token"] = Singleton<AccountManager>.instance.Token;
        // With a null or empty list the resultList key is left out and only the token is sent; the
        // same guard appears in PostUserProgress and SyncDataToServer.
        if (entireTrialList != null && entireTrialList.Count > 0)
            rootNode["resultList"] = ConstructSyncDataJSONArray(entireTrialList, true);

        var body = rootNode.ToString();

        // This PostRequest overload takes the body as one serialized string, with an extra null
        // argument before the callbacks, unlike the dictionary overload used by the logins.
        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/logout", body, null, onDownloadSuccess, onDownloadFailure);
    }

    /// <summary>
    /// Sends only the uniqueID and no token.
    /// </summary>
    public override void GuestLogin(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        Dictionary<string, string> logoutDetails = new Dictionary<string, string>();
        logoutDetails.Add("uniqueID", Singleton<AccountManager>.instance.UniqueId);

        print("uniqueID:::" + Singleton<AccountManager>.instance.UniqueId);

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/login/guest", logoutDetails, onDownloadSuccess, onDownloadFailure);
    }

    /// <summary>
    /// Hits the same guest-login endpoint as GuestLogin and adds a forCampaign field.
    /// </summary>
    public override void SchoolStudentGuestLogin(string schoolName, string studentName, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        Dictionary<string, string> loginDetails = new Dictionary<string, string>();
        loginDetails.Add("uniqueID", Singleton<AccountManager>.instance.UniqueId);

        JSONNode campaignNode = new JSONClass();
        campaignNode["code"] = GameDataConstant.codingPartyKey2019;
        campaignNode["schoolName"] = schoolName;
        campaignNode["studentName"] = studentName;

        // forCampaign is added as serialized text, so the server receives a string holding JSON
        // such as {"code":...,"schoolName":"A","studentName":"B"}; UpdateUserProfile instead nests
        // its campaign as a real object.
        loginDetails.Add("forCampaign", campaignNode.ToString());

        print("SchoolStudentGuestLogin  uniqueID::: " + Singleton<AccountManager>.instance.UniqueId + " || campaignNode::: " + campaignNode.ToString());


        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/login/guest", loginDetails, onSuccess, onFailure);

    }
    
    #endregion

    #region User Profile
    public override void GetUserProfile(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        Dictionary<string, string> userProfileDetails = new Dictionary<string, string>();
        userProfileDetails.Add("token", Singleton<AccountManager>.instance.Token);

        // Only "***" or an empty string is printed, so the token value itself stays out of the
        // log.
        print("token:::" + (string.IsNullOrEmpty(Singleton<AccountManager>.instance.Token) ? "" : "***"));
        print("url:::" + GameDataConstant.APIBaseURL + "user/profile");
        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/profile", userProfileDetails, onDownloadSuccess, onDownloadFailure);
    }


    /// <summary>
    /// A PUT with a JSON body: studentName becomes displayName, and the nested forCampaign object
    /// carries code and schoolName but no student name.
    /// </summary>
    public override void UpdateUserProfile(string schoolName, string studentName, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        var rootNode = new JSONClass();
        rootNode["token"] = Singleton<AccountManager>.instance.Token;
        rootNode["displayName"] = studentName;

        var campaignNode = new JSONClass();
        campaignNode["code"] = GameDataConstant.codingPartyKey2019;
        campaignNode["schoolName"] = schoolName;

        rootNode["forCampaign"] = campaignNode;


        string body = rootNode.ToString();

        networkManager.PutRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/profile", body, onSuccess, onFailure);
    }

    /// <summary>
    /// Uses the same PUT endpoint as UpdateUserProfile but sends gender and displayName only, with
    /// no forCampaign object.
    /// </summary>
    public override void UpdateGenderAndName(string gender, string nickname, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        //nickname = name

        var rootNode = new JSONClass();
        rootNode["token"] = Singleton<AccountManager>.instance.Token;
        rootNode["displayName"] = nickname;
        rootNode["gender"] = gender;

        string body = rootNode.ToString();

        networkManager.PutRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/profile", body, onDownloadSuccess, onDownloadFailure);
    }

    #endregion
    #region Level And Stage
    
    public override void GetLevelAndStageList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {//mission
        // The same token, lang and product trio is sent by GetLevelList, and GetStageList adds
        // levelId to it.
        string langCode = LanguageManager.GetCurrentLangCodeForAPI(true);
        Dictionary<string, string> loginDetails = new Dictionary<string, string>();
        print("token::" + (string.IsNullOrEmpty(Singleton<AccountManager>.instance.Token) ? "" : "***"));
        loginDetails.Add("token", Singleton<AccountManager>.instance.Token);
        loginDetails.Add("lang", langCode);
        // product comes from the current runtime game mode, so switching modes changes which
        // content the server returns.
        loginDetails.Add("product", GameConfig.GetRuntimeGameModeStringForAPI());

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "global/main", loginDetails, onDownloadSuccess, onDownloadFailure);
    }

    /// <summary>
    /// Like SyncDataToServer but also sends product, and posts to a different endpoint.
    /// </summary>
    public override void PostUserProgress(List<EntireTrial> entireTrialList, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        var rootNode = new JSONClass();
        rootNode["token"] = Singleton<AccountManager>.instance.Token;
        rootNode["product"] = GameConfig.GetRuntimeGameModeStringForAPI();//missionMode
        if (entireTrialList != null && entireTrialList.Count > 0)
            rootNode["resultList"] = ConstructSyncDataJSONArray(entireTrialList, true);

        var body = rootNode.ToString();

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown,
                                   GameDataConstant.APIBaseURL + "global/userProgress", body, null, onSuccess, onFailure);
    }
    #endregion

    #region Level And Stage List
    public override void GetLevelList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        string langCode = LanguageManager.GetCurrentLangCodeForAPI(true);
        Dictionary<string, string> loginDetails = new Dictionary<string, string>();
        print("token::" + (string.IsNullOrEmpty(Singleton<AccountManager>.instance.Token) ? "" : "***"));
        loginDetails.Add("token", Singleton<AccountManager>.instance.Token);
        loginDetails.Add("lang", langCode);
        loginDetails.Add("product", GameConfig.GetRuntimeGameModeStringForAPI());

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "question/level/list", loginDetails, onDownloadSuccess, onDownloadFailure);
    }
    /// <summary>
    /// levelId is read from AccountManager.ChosenLevelId, so the chosen level must be set before
    /// this call; the + "" turns the number into a string field.
    /// </summary>
    public override void GetStageList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        string langCode = LanguageManager.GetCurrentLangCodeForAPI(true);
        Dictionary<string, string> postBodyObj = new Dictionary<string, string>();

        print("levelid :: " + Singleton<AccountManager>.instance.ChosenLevelId);
        postBodyObj.Add("token", Singleton<AccountManager>.instance.Token);
        postBodyObj.Add("levelId", Singleton<AccountManager>.instance.ChosenLevelId + "");
        postBodyObj.Add("lang", langCode);
        postBodyObj.Add("product", GameConfig.GetRuntimeGameModeStringForAPI());

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "question/stage/list", postBodyObj, onDownloadSuccess, onDownloadFailure);
    }

    #endregion
    #region Question Detail
    public override void GetQuestionDetail(int questionId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        Dictionary<string, string> postBodyObj = new Dictionary<string, string>();
        print("token::" + (string.IsNullOrEmpty(Singleton<AccountManager>.instance.Token) ? "" : "***"));
        postBodyObj.Add("token", Singleton<AccountManager>.instance.Token);
        // The numeric id is turned into a string because the dictionary body holds only strings.
        postBodyObj.Add("questionId", questionId + "");

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "question/detail", postBodyObj, onDownloadSuccess, onDownloadFailure);
    }
    #endregion
    #region User Post Trails Result
    public override void SendResultToServer(int questionId, string status, string trialsJson, string difficulty, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        // Only the two Chinese variants get their own codes here; Korean, Spanish, Thai and any
        // other language send "en", unlike the builders below, which send "kr" for Korean.
        string lang = "";
        if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.SimplifiedChinese)
        {
            lang = "sc";
        }
        else if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.TraditionalChinese)
        {
            lang = "tc";
        }
        else
        {
            lang = "en";
        }
        JSONNode rootJSONNode = new JSONClass();
        rootJSONNode["token"] = Singleton<AccountManager>.instance.Token;
        rootJSONNode["questionId"] = questionId + "";
        // A null status becomes "" so the status key is always present.
        rootJSONNode["status"] = status != null ? status : "";
        rootJSONNode["lang"] = lang;
        // difficulty is left out entirely when null or empty rather than sent blank.
        if (!string.IsNullOrEmpty(difficulty))
            rootJSONNode["difficulty"] = difficulty;

        string body = rootJSONNode.ToString();
        // Splices two JSON objects as text: the opening brace is cut from trialsJson and the
        // closing brace from body, then they are joined with a comma. Example: body {"token":"t"}
        // and trialsJson {"a":1} give {"token":"t","a":1}. trialsJson must be non-null object text
        // that starts with its opening brace.
        trialsJson = trialsJson.Substring(1);
        body = body.Remove(body.Length - 1) + "," + trialsJson;
        print(body);
        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "result/entireRoundAnswer", body, null, onSuccess, onFailure);
    }

    public override void SendResultToServer(EntireTrial entireTrial, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        // With isSavedData and isCreativeSpace both false, the node gets the token and a lang
        // code, then questionId, status and the trial's own fields.
        string body = ConstructEntireTrialJSONNode(entireTrial, false, false).ToString();

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "result/entireRoundAnswer", body, null, onSuccess, onFailure);
    }

    /// <summary>
    /// Not an override, so callers must hold this concrete type. The body carries lang, questionId,
    /// a complete/incomplete status and the given trials array, with no token.
    /// </summary>
    public void SendClassroomCollabResultToServer(string questionId, bool isCompleted, JSONNode arrayOfEntireTrialsJsonNode, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        string body = ConstructClassroomCollabEntireTrialJSONNode(questionId, isCompleted, arrayOfEntireTrialsJsonNode).ToString();

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "classroom/result/entireRoundAnswer", body, null, onSuccess, onFailure);
    }

    public override void SendClassroomResultToServer(EntireTrial entireTrial, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        // The builder reads GameDataCtx.SelectedClassroomQuestionDetails.uuid for questionId, so a
        // classroom question must be selected first; no token is sent.
        string body = ConstructClassroomEntireTrialJSONNode(entireTrial).ToString();

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "classroom/result/entireRoundAnswer", body, null, onSuccess, onFailure);
    }

    public override void SyncDataToServer(List<EntireTrial> entireTrialList, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        // Uploads stored trials in one request; each entry is built in saved-data form, carrying
        // userId and createdAt instead of a token and lang.
        var rootNode = new JSONClass();
        rootNode["token"] = Singleton<AccountManager>.instance.Token;
        if (entireTrialList != null && entireTrialList.Count > 0)
            rootNode["resultList"] = ConstructSyncDataJSONArray(entireTrialList, true);

        var body = rootNode.ToString();

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "result/offlineData", body, null, onSuccess, onFailure);

    }

    public override void UpdateResultDifficulty(int resultId, string difficulty, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        Dictionary<string, string> postBodyObj = new Dictionary<string, string>();

        print("token::" + (string.IsNullOrEmpty(Singleton<AccountManager>.instance.Token) ? "" : "***"));
        postBodyObj.Add("token", Singleton<AccountManager>.instance.Token);
        postBodyObj.Add("resultId", resultId + "");
        // A null difficulty is sent as "" so the key is always present.
        postBodyObj.Add("difficulty", difficulty != null ? difficulty : "");

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "result/updateDifficulty", postBodyObj, onSuccess, onFailure);
    }
    #endregion

    //ADMIN//
    public override void GetAllQuestions(string levelFilter, string stageFilter, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        // Sets a shared flag on GameDataCtx before the request and does not clear it, so it is
        // still set after this call returns.
        GameDataCtx.needAuthorizationHeader = true;
        string url = GameDataConstant.APIBaseURL + "privateUse/getAllQuestions";
        Dictionary<string, string> postBodyObj = new Dictionary<string, string>();
        // Both filters are passed through as given, with no token.
        postBodyObj.Add("levelId", levelFilter);
        postBodyObj.Add("stageId", stageFilter);

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, url, postBodyObj, onDownloadSuccess, onDownloadFailure);
    }

    public override void GetTeacherAssignedQuestions(string groupUniqueId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        // The group is named by groupUniqueId and sent together with the current token.
        Dictionary<string, string> postBodyObj = new Dictionary<string, string>();
        postBodyObj.Add("token", Singleton<AccountManager>.instance.Token);
        postBodyObj.Add("groupUniqueId", groupUniqueId);

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "collaboration/getGroupDetails", postBodyObj, onDownloadSuccess, onDownloadFailure);
    }
    public override void GetStageImageByRelativePath(string imageRelativePath, LanguageManager.LangType langType, Action<Sprite> onFinished)
    {

        string langFolder = "";
        // Maps the language to a folder code; English and any type not listed fall to "en", and
        // Korean uses "kr".
        switch (langType)
        {
            case LanguageManager.LangType.SimplifiedChinese:
                langFolder = "sc";
                break;
            case LanguageManager.LangType.TraditionalChinese:
                langFolder = "tc";
                break;
            case LanguageManager.LangType.Spanish:
                langFolder = "es";
                break;
            case LanguageManager.LangType.Thai:
                langFolder = "th";
                break;
            case LanguageManager.LangType.Korean:
                langFolder = "kr";
                break;
            case LanguageManager.LangType.English:
            default:
                langFolder = "en";
                break;
        }

        // Parts are joined with no separator, so imageRelativePath must start with "/"; for
        // example "th" and "/images/General_1.png" give the folder path +
        // "th/images/General_1.png".
        string relativeUrl = GameDataConstant.WebGLStageImagesResourcesFolderPath + langFolder + imageRelativePath;
        Action<Texture> networkImgSuccessCB = (Texture texture) =>
        {
            // The cast throws if the texture is not a Texture2D; the sprite spans the whole
            // texture with its pivot at the center.
            var downloadedSprite = Sprite.Create((Texture2D)texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));

            onFinished?.Invoke(downloadedSprite);
        };
        // Fallback chain: first retry with the root language, then with the general image in the
        // current language, then stop. Example: a Thai image missing under "th" is retried under
        // the root language; since that is now the root, a second miss tries General_1, and a
        // third miss only logs.
        Action<ErrorResponse> networkImgFailureCB = (ErrorResponse errorResponse) =>
        {
            if (langType != GameSetting.GetRootLanguage())
            {
                Debug.LogError("Stage image " + imageRelativePath + " not found for language " + langType + ". Now try with root language.");
                GetStageImageByRelativePath(imageRelativePath, GameSetting.GetRootLanguage(), onFinished);
            }
            else if (imageRelativePath != "/images/General_1.png")
            {
                Debug.LogError("Stage image " + imageRelativePath + " not found. Now try with general image.");
                GetStageImageByRelativePath("/images/General_1.png", langType, onFinished);
            }
            else
            {
                // onFinished is not called in this final case, so the caller gets no callback at
                // all.
                Debug.LogError("General stage image also not found.");
            }
        };

        networkManager.DownloadImage(relativeUrl, networkImgSuccessCB, networkImgFailureCB);
    }

    #region WebGL related
    public override void GetLevelDetailsJSONByProgramType(LCEnum.ProgramType programType, Action<LCLevelDetailsCollection> onFinished)
    {
        string fullPath = GameDataConstant.WebGLLevelDetailsJSONFolderPath;
        print("fullPath:: " + fullPath);
        // A program type not listed leaves fullPath as the bare folder path, and the request goes
        // to that folder address.
        switch (programType)
        {
            case LCEnum.ProgramType.Explorer:
                fullPath += "levelstage_explorer.json";
                break;
            case LCEnum.ProgramType.FullVersion:
                fullPath += "levelstage_full_version.json";
                break;
            case LCEnum.ProgramType.HourOfCode:
                fullPath += "levelstage_hour_of_code.json";
                break;
            case LCEnum.ProgramType.LearningKit:
                fullPath += "levelstage_learning_kit.json";
                break;
            case LCEnum.ProgramType.CodingParty:
                fullPath += "levelstage_coding_party_2019.json";
                break;
        }



        Action<ServerResponse> networkJsonSuccessCB = (ServerResponse serverResponse) =>
        {
            LCLevelDetailsCollection levelDetailsCollection = null;
            // An empty body or a conversion exception logs and returns without calling onFinished,
            // so the caller hears nothing, unlike the network-failure path, which reports null.
            if (!string.IsNullOrEmpty(serverResponse.serverResponseCode))
            {
                try
                {
                    levelDetailsCollection = GameUtil.GetClassFromJSONString<LCLevelDetailsCollection>(serverResponse.serverResponseCode);
                }
                catch (Exception e)
                {
                    Debug.LogError("GetLevelDetailsJSONByProgramType JSON convert error :: " + e.Message);
                    return;
                }
                
            }
            else
            {
                Debug.LogError("GetClassFromWebGLStreamingJSONFile :: NULL OR EMPTY from " + fullPath);
                return;
            }

            onFinished?.Invoke(levelDetailsCollection);
        };

        Action<ErrorResponse> networkJsonFailureCB = (ErrorResponse errorResponse) =>
        {
            Debug.LogError("GetClassFromWebGLStreamingJSONFile failure :: " + errorResponse.message);

            // On a network failure, onFinished is called with null so the caller can decide
            // whether to request again.
            onFinished?.Invoke(null);
        };

        // Passes false as an extra trailing argument, unlike the other GET calls in this class.
        networkManager.GetRequest(GameDataConstant.ManagerType.Unknown, fullPath, null, networkJsonSuccessCB, networkJsonFailureCB, false);
    }

    /// <summary>
    /// Declared with new, so it hides the base member instead of overriding it: a call through a
    /// base-typed reference runs the base version directly, and this one only forwards to it.
    /// </summary>
    public new void PostPLLog(PLLogAnalyticsDetails.LogType plLogType, string bodyString, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        base.PostPLLog(plLogType, bodyString, onSuccess, onFailure);
    }
    #endregion

    #region ARBG
    public override void SendARBGResultToServer(List<ThunderGoQuestion> thunderGoQuestions, List<EntireTrial> entireTrials, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        //Constuct Json String
        var rootNode = new JSONClass();
        rootNode["token"] = Singleton<AccountManager>.instance.Token;
        // The builder returns null for a null or empty question list; trials are matched to
        // questions by id inside it.
        rootNode["questions"] = ConstructARBGQuestionAndEntireTrialJSONArray(thunderGoQuestions, entireTrials);

        var body = rootNode.ToString();
        print(body);

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/question", body, null, onSuccess, onFailure);
    }
    #endregion

    #region Classroom
    public override void GetClassroomLevelAndChapterJson(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        // These wrappers only forward, and the ?.Invoke lets a caller pass null callbacks; the
        // same pattern repeats in the classroom calls below.
        Action<ServerResponse> successCB = (ServerResponse serverResp) =>
        {
            onDownloadSuccess?.Invoke(serverResp);
        };
        Action<ErrorResponse> failureCB = (ErrorResponse errorResp) =>
        {
            onDownloadFailure?.Invoke(errorResp);
        };

        // No body and no token are sent.
        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "classroom/lesson/list", null, successCB, failureCB);
    }

    public override void GetClassroomMaterialListJson(int lessonId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        string langCode = LanguageManager.GetCurrentLangCodeForAPI(true);

        var rootNode = new JSONClass();
        // lessonId is stored as a JSON string, not a number.
        rootNode["lessonId"] = lessonId.ToString();
        rootNode["lang"] = langCode;

        var body = rootNode.ToString();
        print("~~~~body: " + body);

        Action<ServerResponse> successCB = (ServerResponse serverResp) =>
        {
            onDownloadSuccess?.Invoke(serverResp);
        };
        Action<ErrorResponse> failureCB = (ErrorResponse errorResp) =>
        {
            onDownloadFailure?.Invoke(errorResp);
        };

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "classroom/material/list", body, null, successCB, failureCB);
    }

    public override void GetClassroomMaterialDetailJson(string uuid, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        var rootNode = new JSONClass();
        rootNode["uuid"] = uuid;

        var body = rootNode.ToString();
        print(body);

        Action<ServerResponse> successCB = (ServerResponse serverResp) =>
        {
            onDownloadSuccess?.Invoke(serverResp);
        };
        Action<ErrorResponse> failureCB = (ErrorResponse errorResp) =>
        {
            onDownloadFailure?.Invoke(errorResp);
        };

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "classroom/material/detail", body, null, successCB, failureCB);
    }

    /// <summary>
    /// Counts are sent as strings, while mapJson and answerJson are nested as JSON nodes; no token
    /// is sent, and both callbacks default to null and are passed on unchanged.
    /// </summary>
    public override void SendUserCreatedMapToServer(int trapCount, int goodCrystalCount, JSONNode mapJson, JSONNode answerJson, string creatorName, string creatorEmail
                                                    , Action<ServerResponse> onSuccess = null, Action<ErrorResponse> onFailure = null)
    {
        var rootNode = new JSONClass();
        rootNode["traps"] = trapCount.ToString();
        rootNode["crystals"] = goodCrystalCount.ToString();
        rootNode["content"] = mapJson;
        rootNode["suggestedAnswer"] = answerJson;
        rootNode["name"] = creatorName;
        rootNode["email"] = creatorEmail;

        string body = rootNode.ToString();
        print("~~~~body: " + body);

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "classroom/creativeSpace/submitGeneratedMission", body, null, onSuccess, onFailure);
    }

    public override void CallQRCodeAPI(string scannedString, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        var rootNode = new JSONClass();

        rootNode["content"] = scannedString;
        // The scanned text goes under content, together with the current token.
        rootNode["token"] = Singleton<AccountManager>.Instance.Token;

        string body = rootNode.ToString();

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "classroom/auth/scanCode", body, null, onSuccess, onFailure);
    }

    public override void GetCreativeSpaceQuestionList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, string pageUrl = "")
    {
        string url;
        // A non-empty pageUrl replaces the whole address, base URL included; otherwise the first
        // page of the mission list is requested.
        if (!string.IsNullOrEmpty(pageUrl))
        {
            url = pageUrl;
        }
        else
        {
            url = GameDataConstant.APIBaseURL + "classroom/creativeSpace/missionList";
        }
        

        Action<ServerResponse> successCB = (ServerResponse serverResp) =>
        {
            onDownloadSuccess?.Invoke(serverResp);
        };
        Action<ErrorResponse> failureCB = (ErrorResponse errorResp) =>
        {
            onDownloadFailure?.Invoke(errorResp);
        };

        networkManager.GetRequest(GameDataConstant.ManagerType.Unknown, url, null, successCB, failureCB);
        
    }

    public override void GetCreativeSpacePopularQuestionList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        Action<ServerResponse> successCB = (ServerResponse serverResp) =>
        {
            onDownloadSuccess?.Invoke(serverResp);
        };
        Action<ErrorResponse> failureCB = (ErrorResponse errorResp) =>
        {
            onDownloadFailure?.Invoke(errorResp);
        };

        // A fixed GET with no parameters or token.
        networkManager.GetRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "classroom/creativeSpace/popularMissionList", null, successCB, failureCB);
    }

    public override void GetCreativeSpaceQuestionDetail(string uniqueId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        var rootNode = new JSONClass();
        // The question is named by uniqueId in a JSON body with no token.
        rootNode["uniqueId"] = uniqueId;

        var body = rootNode.ToString();
        print("~~~~body: " + body);

        Action<ServerResponse> successCB = (ServerResponse serverResp) =>
        {
            onDownloadSuccess?.Invoke(serverResp);
        };
        Action<ErrorResponse> failureCB = (ErrorResponse errorResp) =>
        {
            onDownloadFailure?.Invoke(errorResp);
        };

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "classroom/creativeSpace/questionDetail", body, null, successCB, failureCB);
    }


    public override void SendCreativeSpaceQuestionResultToServer(string playerName, EntireTrial entireTrial, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        // With isCreativeSpace true the node carries questionUniqueId and the player's name, with
        // no token or lang.
        var body = ConstructEntireTrialJSONNode(entireTrial, false, true, playerName).ToString();
        print("~~~~body: " + body);

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "classroom/creativeSpace/submitMissionAnswer", body, null, onSuccess, onFailure);
    }

    public override void GetClassroomCollaborationQuestionDetail(int players, string difficulty, Action<LCMapDataInfo> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        Dictionary<string, string> requestDetails = new Dictionary<string, string>();
        requestDetails.Add("players", players.ToString());
        requestDetails.Add("difficulty", difficulty);

        // Retrying re-runs this whole method with the same arguments, so each retry is a new
        // request, and each further failure calls the caller's failure callback again.
        Action onRetryBtnClick = () =>
        {
            GetClassroomCollaborationQuestionDetail(players, difficulty, onDownloadSuccess, onDownloadFailure);
        };

        // The caller's failure callback runs first, and the retry popup is shown after it.
        Action<ErrorResponse> failureCB = (errorResp) =>
        {
            onDownloadFailure?.Invoke(errorResp);
            OnClassroomAPIGeneralNetworkErrorResponse(onRetryBtnClick);
        };

        Action<ServerResponse> successCB = (serverResponse) =>
        {
            // When the response is not a success, only the retry popup appears and neither caller
            // callback runs.
            if (serverResponse.success)
            {
                var jsonNode = JSON.Parse(serverResponse.serverResponseCode);
                LCMapDataInfo questionDetail = new LCMapDataInfo(jsonNode["result"]["collaobrationQuestionDetail"]);
                // With a null success callback the response is parsed but the uuid is not stored
                // and nothing else happens.
                if (onDownloadSuccess != null)
                {
                    if (questionDetail != null)
                    {
                        // The question uuid is stored in GameDataCtx before onDownloadSuccess
                        // runs, so the callback can already read it.
                        if (jsonNode["result"]["collaobrationQuestionDetail"]["questionUuid"] != null)
                        {
                            GameDataCtx.CRCollabQuestionUuid = jsonNode["result"]["collaobrationQuestionDetail"]["questionUuid"].Value;
                        }

                        onDownloadSuccess(questionDetail);
                    }
                    else
                    {
                        OnClassroomAPIGeneralNetworkErrorResponse(onRetryBtnClick);
                    }
                }

            }
            else
            {
                OnClassroomAPIGeneralNetworkErrorResponse(onRetryBtnClick);
            }
        };

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "classroom/collaboration/questionDetail", requestDetails, successCB, failureCB);
    }

    private void OnClassroomAPIGeneralNetworkErrorResponse(Action onConfirmBtnClickAction = null)
    {
        // Shows a localized error popup with one RETRY button whose click runs the given action;
        // with the default null the button has no action attached.
        GameUtil.CreateAlertPopupInstance(Dallatix.UI.AlertPopup.AlertPopupDetails.CreateLocalizedAlertPopupDetails("ERROR_MESSAGE", "SERVER_CONNECTION_FAILED", new List<Dallatix.UI.AlertPopup.AlertPopupButtonDetails>()
        {
            new Dallatix.UI.AlertPopup.AlertPopupButtonDetails("RETRY", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, true, onConfirmBtnClickAction)
        })).Show();
    }

    public override void GetClassroomQuestionList(string uuid, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        // Sends only the material uuid; GetClassroomQuestionDetail below builds the same body for
        // a different endpoint.
        var rootNode = new JSONClass();
        rootNode["uuid"] = uuid;

        var body = rootNode.ToString();
        print("~~~~body: " + body);

        Action<ServerResponse> successCB = (ServerResponse serverResp) =>
        {
            onDownloadSuccess?.Invoke(serverResp);
        };
        Action<ErrorResponse> failureCB = (ErrorResponse errorResp) =>
        {
            onDownloadFailure?.Invoke(errorResp);
        };

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "classroom/material/question", body, null, successCB, failureCB);
    }

    public override void GetClassroomQuestionDetail(string uuid, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        var rootNode = new JSONClass();
        rootNode["uuid"] = uuid;

        var body = rootNode.ToString();
        print("~~~~body: " + body);

        Action<ServerResponse> successCB = (ServerResponse serverResp) =>
        {
            onDownloadSuccess?.Invoke(serverResp);
        };
        Action<ErrorResponse> failureCB = (ErrorResponse errorResp) =>
        {
            onDownloadFailure?.Invoke(errorResp);
        };

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "classroom/material/questionDetail", body, null, successCB, failureCB);
    }

    public override void GetStudentGameReportList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        string langCode = LanguageManager.GetCurrentLangCodeForAPI(true);

        var rootNode = new JSONClass();
        // Sends the token and the current lang code so the report list comes back in the user's
        // language.
        rootNode["token"] = Singleton<AccountManager>.Instance.Token;
        rootNode["lang"] = langCode;

        var body = rootNode.ToString();
        print("~~~~body: " + body);

        Action<ServerResponse> successCB = (ServerResponse serverResp) =>
        {
            onDownloadSuccess?.Invoke(serverResp);
        };
        Action<ErrorResponse> failureCB = (ErrorResponse errorResp) =>
        {
            onDownloadFailure?.Invoke(errorResp);
        };

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/report", body, null, successCB, failureCB);

    }

    public override void ActivateLearningKit(string activationCode, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        var rootNode = new JSONClass();
        // The token is added only when AccountManager reports one, so activation can also run
        // without a signed-in session.
        if (Singleton<AccountManager>.instance.GetHasToken()) 
        {
            rootNode["token"] = Singleton<AccountManager>.Instance.Token;
        }
        rootNode["activationCode"] = activationCode;

        var body = rootNode.ToString();
        print("~~~~body: " + body);

        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "learningkit/activate/code", body, null, onSuccess, onFailure);
    }

    public override void RequestVerifyEmail(Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        Dictionary<string, string> rootNode = new Dictionary<string, string>();
        // Despite the JSON-style name, this is a dictionary body holding just the token.
        rootNode.Add("token", Singleton<AccountManager>.instance.Token);
        networkManager.PostRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/verify/email", rootNode, onSuccess, onFailure);
    }

    public override void GetCollabClassroomStudentList(Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
    {
        // A GET on the base URL with no token or parameters.
        networkManager.GetRequest(GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "getStudentList", null, onSuccess, onFailure);
    }

    #endregion
    #region Non-standard API Utilities

    private JSONArray ConstructSyncDataJSONArray(List<EntireTrial> entireTrialList, bool isSavedData)
    {
        // Returns null for a null or empty list; the callers check the list first and leave
        // resultList out instead.
        if (entireTrialList == null || entireTrialList.Count == 0)
        {
            return null;
        }

        // Each trial is serialized separately, joined with commas and wrapped in brackets, then
        // parsed back into a JSONArray. Two trials give "[{...},{...}]".
        List<string> tempArray = new List<string>();
        foreach (var entireTrial in entireTrialList)
        {
            JSONNode tempNode = ConstructEntireTrialJSONNode(entireTrial, isSavedData);
            tempArray.Add(tempNode.ToString());
        }

        string resultListArrayString = string.Join(",", tempArray.ToArray());
        resultListArrayString = "[" + resultListArrayString + "]";

        return JSONArray.Parse(resultListArrayString).AsArray;
    }

    /// <summary>
    /// Builds one result node in one of three shapes: live (token and lang), saved (userId and
    /// createdAt), or creative space (questionUniqueId and name instead of questionId). When
    /// isSavedData is true, token and lang are never added.
    /// </summary>
    private JSONNode ConstructEntireTrialJSONNode(EntireTrial entireTrial, bool isSavedData, bool isCreativeSpace = false, string userName = "")
    {
        JSONNode tempNode = new JSONClass();

        if (!isSavedData)
        {
            if (!isCreativeSpace)
            {
                // Live results map sc, tc and kr, and send "en" for any other language.
                tempNode["token"] = Singleton<AccountManager>.instance.Token;
                string lang = "";
                if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.SimplifiedChinese)
                {
                    lang = "sc";
                }
                else if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.TraditionalChinese)
                {
                    lang = "tc";
                }
                else if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.Korean)
                {
                    lang = "kr";
                }
                else
                {
                    lang = "en";
                }
                tempNode["lang"] = lang;
            }
        }
        else
        {
            tempNode["userId"] = entireTrial.user_id + "";
            tempNode["createdAt"] = entireTrial.timestamp + "";
        }

        if (!isCreativeSpace)
        {
            // question_id is assigned directly, without a numeric conversion.
            tempNode["questionId"] = entireTrial.question_id;//ori: dont need to parseint
            // qiqg_id is added only when the trial reports a valid question-in-group id.
            if (entireTrial.GetIsValidQuestionInQuestionGroupId())
            {
                tempNode["qiqg_id"] = entireTrial.qiqg_id + "";//ori: dont need to parseint
            }
        }
        else
        {
            tempNode["questionUniqueId"] = entireTrial.question_id;

            tempNode["name"] = userName;
        }

        tempNode["status"] = entireTrial.status;
        if (!string.IsNullOrEmpty(entireTrial.difficulty))
            tempNode["difficulty"] = entireTrial.difficulty;

        // trials_json must parse as a JSON object. Each of its members is copied onto the node,
        // and a key already set above takes the trial's value instead.
        var otherTrailAttributes = JSONNode.Parse(entireTrial.trials_json).AsObject;
        foreach (KeyValuePair<string, JSONNode> tempKeyValuePair in otherTrailAttributes)
        {
            tempNode.Add(tempKeyValuePair.Key, tempKeyValuePair.Value);
        }
        return tempNode;
    }

    /// <summary>
    /// No token is added. status is the literal "complete" or "incomplete", and the given trials
    /// node is nested under trialsList as it is.
    /// </summary>
    JSONNode ConstructClassroomCollabEntireTrialJSONNode(string questionId, bool isCompleted, JSONNode arrayOfEntireTrialsJsonNode)
    {
        JSONNode tempNode = new JSONClass();

        string lang = "";
        if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.SimplifiedChinese)
        {
            lang = "sc";
        }
        else if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.TraditionalChinese)
        {
            lang = "tc";
        }
        else if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.Korean)
        {
            lang = "kr";
        }
        else
        {
            lang = "en";
        }
        tempNode["lang"] = lang;

        tempNode["questionId"] = questionId;

        tempNode["status"] = isCompleted ? "complete" : "incomplete";

        tempNode["trialsList"] = arrayOfEntireTrialsJsonNode;

        return tempNode;
    }

    JSONNode ConstructClassroomEntireTrialJSONNode(EntireTrial entireTrial)
    {
        JSONNode tempNode = new JSONClass();

        string lang = "";
        if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.SimplifiedChinese)
        {
            lang = "sc";
        }
        else if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.TraditionalChinese)
        {
            lang = "tc";
        }
        else if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.Korean)
        {
            lang = "kr";
        }
        else
        {
            lang = "en";
        }
        tempNode["lang"] = lang;

        // questionId comes from the selected classroom question, not from the trial, so any id on
        // the trial is not used for it.
        tempNode["questionId"] = GameDataCtx.SelectedClassroomQuestionDetails.uuid;
        tempNode["status"] = entireTrial.status;

        // As in ConstructEntireTrialJSONNode, the trial's stored JSON object is merged into the
        // node field by field.
        var otherTrailAttributes = JSONNode.Parse(entireTrial.trials_json).AsObject;
        foreach (KeyValuePair<string, JSONNode> tempKeyValuePair in otherTrailAttributes)
        {
            tempNode.Add(tempKeyValuePair.Key, tempKeyValuePair.Value);
        }
        return tempNode;
    }

    JSONArray ConstructARBGQuestionAndEntireTrialJSONArray(List<ThunderGoQuestion> thunderGoQuestions, List<EntireTrial> entireTrials)
    {
        // A null or empty question list yields null rather than an empty array.
        if (thunderGoQuestions == null || thunderGoQuestions.Count <= 0)
        {
            return null;
        }

        List<string> tempArray = new List<string>();
        foreach (var thunderGoQuestion in thunderGoQuestions)
        {
            JSONNode rootNode = new JSONClass();

            var questionNode = new JSONClass();
            // The question JSON is stored as its serialized text, so content arrives as a string,
            // not a nested object.
            questionNode["content"] = thunderGoQuestion.question_Json.ToString();
            questionNode["create_at"] = thunderGoQuestion.timestamp + "";

            rootNode["question"] = questionNode;

            List<string> tempTrailsArray = new List<string>();
            // entireTrials must be non-null here; every trial is scanned once for each question.
            foreach (var entireTrial in entireTrials)
            {
                // int.Parse throws FormatException if a trial's question_id is not numeric; trials
                // whose id matches no question are never sent.
                if (int.Parse(entireTrial.question_id) == thunderGoQuestion.id)
                {
                    tempTrailsArray.Add(entireTrial.trials_json);
                }
            }

            // A question with no matching trials gets "[]", so answer_trials is an empty array
            // rather than missing.
            string trailsArrayString = string.Join(",", tempTrailsArray.ToArray());
            trailsArrayString = "[" + trailsArrayString + "]";

            rootNode["answer_trials"] = JSONNode.Parse(trailsArrayString).AsArray;

            tempArray.Add(rootNode.ToString());
        }

        // Question nodes are joined and parsed back into an array in the same way as
        // ConstructSyncDataJSONArray.
        string arrayString = string.Join(",", tempArray.ToArray());
        Debug.Log("~~~~  " + arrayString);
        arrayString = "[" + arrayString + "]";

        return JSONArray.Parse(arrayString).AsArray;
    }
    #endregion
}
