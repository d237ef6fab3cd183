/*
 * Turns each game-side request (version check, logins, profile, level and stage lists, question
 * details, result uploads, image and level-detail downloads) into a call on the shared
 * networkManager, using the endpoint path and parameters that server expects. Most methods build
 * either a string dictionary sent as form fields or a SimpleJSON object serialized to a string
 * body. They attach the session token and unique ID read from the AccountManager singleton, and
 * pass thin lambdas that forward the response to the caller's callbacks. Result uploads share two
 * private helpers: ConstructEntireTrialJSONNode flattens one EntireTrial record into a JSON
 * object, and ConstructSyncDataJSONArray gathers many such objects into the resultList array.
 * Stage images and level-detail files are fetched as static resources, and images fall back
 * through the root language and then a general image.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System.Collections.Generic;
using System;
using Dallatix.Core;

/// <summary>
/// Every override here reads the session state it needs, such as the token, unique ID, chosen level
/// and language, from the AccountManager and LanguageManager singletons at call time. The values in
/// effect when a method is called are therefore the ones sent, and callers must have them set
/// beforehand.
/// </summary>
public class JSAAPICallRequestConverter : APICallRequestConverterBase {
    /// <summary>
    /// Posts the OS string, app version, platform, language code, bundle id and first-install flag
    /// as form fields to the version endpoint. The response is handed to the caller unchanged.
    /// </summary>
    public override void VersionCheck(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure){
        string langCode = LanguageManager.GetCurrentLangCodeForAPI(true);
        // The platform field is this fixed string, whatever platform the build actually runs on.
        string platform = "android-google-play";

        // IsFirstInstall is compared with 1. A value of 1 sends "true", and any other value, 0
        // included, sends "false".
        string isFirstTime = Singleton<AccountManager> .instance .IsFirstInstall == 1?"true":"false";

        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add("os_ver", SystemInfo.operatingSystem);
        paramDict.Add("appVersion", Application.version );
        paramDict.Add("platform", platform);
        paramDict.Add("lang", langCode);
        paramDict.Add("appBundleID", GameUtil.GetRuntimeBundleId());
        paramDict.Add("isFirstTime",isFirstTime);
        print(GameDataConstant.APIBaseURL + "version");
        // Both lambdas null-check the caller's callbacks, so either callback may be passed as
        // null. The same forwarding pattern repeats in the request methods below.
        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "version", paramDict,
            (ServerResponse serverResponse) => {
                if(onDownloadSuccess != null) { onDownloadSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onDownloadFailure != null) { onDownloadFailure(errorResponse); }
            }
        );
    }

    /// <summary>
    /// Appends the level argument to the level URL as given and issues a GET with no parameters.
    /// For example, a level of "12" requests GetLevelURL followed directly by "12".
    /// </summary>
    public override void GetLevelFromServerDevelopment (string level, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure){
        string levelURL = GameDataConstant.GetLevelURL + level;
        print("level::" + level);
        print("url::" + levelURL);
        networkManager.GetRequest (GameDataConstant.ManagerType.Unknown, levelURL, null,
            (ServerResponse serverResponse) => {
                if(onDownloadSuccess != null) { onDownloadSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onDownloadFailure != null) { onDownloadFailure(errorResponse); }
            }
        );
    }

    /// <summary>
    /// Plain GET with no parameters against the fixed all-levels URL.
    /// </summary>
    public override void GetAllLevels (Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure){
        networkManager.GetRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.GetAllLevelURL, null,
            (ServerResponse serverResponse) => {
                if(onDownloadSuccess != null) { onDownloadSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onDownloadFailure != null) { onDownloadFailure(errorResponse); }
            }
        );
    }
        
    /// <summary>
    /// Form-posts the credentials together with the current guest token and unique ID from
    /// AccountManager. userType is fixed to "student" whatever loginType is.
    /// </summary>
    public override void UserLogin (string username, string password, string loginType, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure){
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add("username", username);
        paramDict.Add("password", password);
        paramDict.Add("loginType", loginType);
        paramDict.Add("userType", "student");
        paramDict.Add("guestToken", Singleton<AccountManager>.instance.Token);
        paramDict.Add("uniqueID", Singleton<AccountManager>.instance.UniqueId);

        print("uniqueID:::" +  Singleton<AccountManager>.instance.UniqueId);

        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/login", paramDict,
            (ServerResponse serverResponse) => {
                if(onDownloadSuccess != null) { onDownloadSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onDownloadFailure != null) { onDownloadFailure(errorResponse); }
            }
        );
    }

    /// <summary>
    /// Same shape as UserLogin, but only the access token is sent alongside the guest token and
    /// unique ID.
    /// </summary>
    public override void EdmodoUserLogin(string accessToken, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure){
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add("token", accessToken);
        paramDict.Add("guestToken", Singleton<AccountManager>.instance.Token);
        paramDict.Add("uniqueID", Singleton<AccountManager>.instance.UniqueId);

        print("uniqueID:::" +  Singleton<AccountManager>.instance.UniqueId);

        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/login/edmodo", paramDict,
            (ServerResponse serverResponse) => {
                if(onSuccess != null) { onSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onFailure != null) { onFailure(errorResponse); }
            }
        );
    }

    /// <summary>
    /// Sends the caller-supplied authorization code with the guest token and unique ID, following
    /// the same pattern as the other login calls.
    /// </summary>
    public override void GoogleLogin(string authCode, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure){
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add("auth_code", authCode);
        paramDict.Add("guestToken", Singleton<AccountManager>.instance.Token);
        paramDict.Add("uniqueID", Singleton<AccountManager>.instance.UniqueId);

        print("uniqueID:::" +  Singleton<AccountManager>.instance.UniqueId);

        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/login/google", paramDict,
            (ServerResponse serverResponse) => {
                if(onSuccess != null) { onSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onFailure != null) { onFailure(errorResponse); }
            }
        );
    }


    /// <summary>
    /// Unlike the form-based logins, this sends a JSON string body holding the token and, when
    /// there are saved trials, a resultList built from them. Any pending results therefore travel
    /// with the logout request itself.
    /// </summary>
    public override void UserLogout (List<EntireTrial> entireTrialList, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure){
        JSONNode postDictionary = new JSONClass();
        postDictionary["token"] = Singleton<AccountManager>.instance.Token;

        // A null or empty list leaves the resultList key out entirely. ConstructSyncDataJSONArray
        // would return null for that case anyway.
        if(entireTrialList != null && entireTrialList.Count > 0){
            postDictionary["resultList"] = ConstructSyncDataJSONArray(entireTrialList, true);
        }

        string jsonString = postDictionary.ToString();
        // This PostRequest overload takes the serialized JSON string, with null in the following
        // argument, instead of a form dictionary.
        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/logout", jsonString, null,
            (ServerResponse serverResponse) => {
                if(onDownloadSuccess != null) { onDownloadSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onDownloadFailure != null) { onDownloadFailure(errorResponse); }
            }
        );
    }
     
    /// <summary>
    /// Guest login needs only the device's unique ID; no token is sent.
    /// </summary>
    public override void GuestLogin (Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure){
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add("uniqueID", Singleton<AccountManager>.instance.UniqueId);

        print("uniqueID:::" +  Singleton<AccountManager>.instance.UniqueId);

        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/login/guest", paramDict,
            (ServerResponse serverResponse) => {
                if(onDownloadSuccess != null) { onDownloadSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onDownloadFailure != null) { onDownloadFailure(errorResponse); }
            }
        );
    }

    public override void SchoolStudentGuestLogin(string schoolName, string studentName, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure){

    }
    
    /// <summary>
    /// Fetches the profile by form-posting just the current token.
    /// </summary>
    public override void GetUserProfile (Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure){
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add("token", Singleton<AccountManager>.instance.Token);

        print("url:::" +  GameDataConstant.APIBaseURL + "user/profile");

        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/profile", paramDict, 
            (ServerResponse serverResponse) => {
                if(onDownloadSuccess != null) { onDownloadSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onDownloadFailure != null) { onDownloadFailure(errorResponse); }
            }
        );
    }

    public override void UpdateUserProfile(string schoolName, string studentName, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure){

    }

    /// <summary>
    /// Sends display name and gender as a JSON body via PUT to the same user/profile path that
    /// GetUserProfile posts to.
    /// </summary>
    public override void UpdateGenderAndName(string gender, string nickname, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure){
        JSONNode postDictionary = new JSONClass();
        postDictionary["token"] = Singleton<AccountManager>.instance.Token;
        postDictionary["displayName"] = nickname;
        postDictionary["gender"] = gender;

        string jsonString = postDictionary.ToString();
        networkManager.PutRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "user/profile", jsonString, 
            (ServerResponse serverResponse) => {
                if(onDownloadSuccess != null) { onDownloadSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onDownloadFailure != null) { onDownloadFailure(errorResponse); }
            }
        );
    }
        
    /// <summary>
    /// Requests the combined level and stage data for the current language code and the runtime
    /// game-mode string sent as product.
    /// </summary>
    public override void GetLevelAndStageList (Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure){
        string langCode = LanguageManager.GetCurrentLangCodeForAPI(true);

        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add("token", Singleton<AccountManager>.instance.Token);
        paramDict.Add("lang", langCode);
        paramDict.Add("product", GameConfig.GetRuntimeGameModeStringForAPI());

        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "global/main", paramDict,
            (ServerResponse serverResponse) => {
                if(onDownloadSuccess != null) { onDownloadSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onDownloadFailure != null) { onDownloadFailure(errorResponse); }
            }
        );
            
    }
        
    /// <summary>
    /// Builds the same token and resultList shape as SyncDataToServer, plus a product field. Each
    /// record is serialized in its saved-data form, so it carries userId and createdAt rather than
    /// its own token and lang.
    /// </summary>
    public override void PostUserProgress(List<EntireTrial> entireTrialList, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure){
        JSONNode postDictionary = new JSONClass();
        postDictionary["token"] = Singleton<AccountManager>.instance.Token;
        postDictionary["product"] = GameConfig.GetRuntimeGameModeStringForAPI();

        if(entireTrialList != null && entireTrialList.Count > 0){
            postDictionary["resultList"] = ConstructSyncDataJSONArray(entireTrialList, true);
        }

        string jsonString = postDictionary.ToString();

        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "global/userProgress", jsonString, null,
            (ServerResponse serverResponse) => {
                if(onSuccess != null) { onSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onFailure != null) { onFailure(errorResponse); }
            }
        );
    }

    /// <summary>
    /// Same fields as GetLevelAndStageList, sent to the level-list endpoint.
    /// </summary>
    public override void GetLevelList (Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure){
        string langCode = LanguageManager.GetCurrentLangCodeForAPI(true);
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add("token", Singleton<AccountManager>.instance.Token);
        paramDict.Add("lang", langCode);
        paramDict.Add("product", GameConfig.GetRuntimeGameModeStringForAPI());

        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "question/level/list", paramDict,
            (ServerResponse serverResponse) => {
                if(onDownloadSuccess != null) { onDownloadSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onDownloadFailure != null) { onDownloadFailure(errorResponse); }
            }
        );
    }

    /// <summary>
    /// AccountManager.ChosenLevelId must be set before this call, because it is read here and sent
    /// as levelId. It is turned into a string by concatenating it with an empty string.
    /// </summary>
    public override void GetStageList (Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure){
        string langCode = LanguageManager.GetCurrentLangCodeForAPI(true);
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        print("levelid :: " + Singleton<AccountManager>.instance.ChosenLevelId);
        paramDict.Add("token", Singleton<AccountManager>.instance.Token);
        paramDict.Add("levelId", "" + Singleton<AccountManager>.instance.ChosenLevelId);
        paramDict.Add("lang", langCode);
        paramDict.Add("product", GameConfig.GetRuntimeGameModeStringForAPI());

        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "question/stage/list", paramDict,
            (ServerResponse serverResponse) => {
                if(onDownloadSuccess != null) { onDownloadSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onDownloadFailure != null) { onDownloadFailure(errorResponse); }
            }
        );
    }
        
    /// <summary>
    /// Sends the token and the question id, converted to a string, as form fields.
    /// </summary>
    public override void GetQuestionDetail (int questionId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure){
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add("token", Singleton<AccountManager>.instance.Token);
        paramDict.Add("questionId", "" + questionId);

        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "question/detail", paramDict, 
            (ServerResponse serverResponse) => {
                if(onDownloadSuccess != null) { onDownloadSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onDownloadFailure != null) { onDownloadFailure(errorResponse); }
            }
        );
    }

    /// <summary>
    /// Sends one round's result by splicing a caller-supplied JSON object into the fields built
    /// here, producing a single flat JSON object.
    /// </summary>
    public override void SendResultToServer(int questionId, string status, string trialsJson, string difficulty, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure){
        string lang = "";
        // Only the two Chinese variants get their own codes here. Every other language is sent as
        // "en", including those that GetStageImageByRelativePath maps to es, th or kr.
        if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.SimplifiedChinese){
            lang = "sc";
        } else if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.TraditionalChinese){
            lang = "tc";
        } else {
            lang = "en";
        }

        JSONNode postDictionary = new JSONClass();
        postDictionary["token"] = Singleton<AccountManager>.instance.Token;
        postDictionary["questionId"] = "" + questionId;
        // A null status is sent as an empty string, while difficulty is left out entirely when it
        // is null or empty.
        postDictionary["status"] = status ?? "";
        postDictionary["lang"] = lang;
        if (!string.IsNullOrEmpty(difficulty))
            postDictionary["difficulty"] = difficulty;

        string jsonString = postDictionary.ToString();

        // trialsJson must be a JSON object string starting with "{". Dropping its first character
        // turns {"a":1} into "a":1}, which keeps the closing brace.
        trialsJson = trialsJson.Substring(1);
        // Removing the last character, the closing brace, from the built object leaves it open.
        // Joining with a comma then gives, for example,
        // {"token":"t","questionId":"5",...,"lang":"en","a":1}. An empty "{}" would leave a comma
        // directly before the final brace.
        jsonString = jsonString.Remove(jsonString.Length - 1) + "," + trialsJson;
        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "result/entireRoundAnswer", jsonString, null,
            (ServerResponse serverResponse) => {
                if(onSuccess != null) { onSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onFailure != null) { onFailure(errorResponse); }
            }
        );

    }

    /// <summary>
    /// Builds the body from a stored EntireTrial in its live, not-saved form, so token and lang
    /// come from the current session. It then posts to the same endpoint as the string overload.
    /// </summary>
    public override void SendResultToServer(EntireTrial entireTrial, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure){
        JSONNode entireTrialJSONNode = ConstructEntireTrialJSONNode(entireTrial, false);
        string jsonString = entireTrialJSONNode.ToString();

        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "result/entireRoundAnswer", jsonString, null,
            (ServerResponse serverResponse) => {
                if(onSuccess != null) { onSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onFailure != null) { onFailure(errorResponse); }
            }
        );
    }

    /// <summary>
    /// Uploads queued offline results as a JSON body. Each entry is in saved-data form with its own
    /// userId and createdAt, while the token sits once at the top level.
    /// </summary>
    public override void SyncDataToServer (List<EntireTrial> entireTrialList, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure){
        JSONNode postDictionary = new JSONClass();
        postDictionary["token"] = Singleton<AccountManager>.instance.Token;

        if(entireTrialList != null && entireTrialList.Count > 0){
            postDictionary["resultList"] = ConstructSyncDataJSONArray(entireTrialList, true);
        }

        string jsonString = postDictionary.ToString();
        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "result/offlineData", jsonString, null,
            (ServerResponse serverResponse) => {
                if(onSuccess != null) { onSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onFailure != null) { onFailure(errorResponse); }
            }
        );
    }

    /// <summary>
    /// Form-posts the token, the result id as a string, and the difficulty, sending a null
    /// difficulty as an empty string.
    /// </summary>
    public override void UpdateResultDifficulty (int resultId, string difficulty, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure){
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add("token", Singleton<AccountManager>.instance.Token);
        paramDict.Add("resultId", "" + resultId);
        paramDict.Add("difficulty", difficulty ?? "");

        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "result/updateDifficulty", paramDict, 
            (ServerResponse serverResponse) => {
                if(onSuccess != null) { onSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onFailure != null) { onFailure(errorResponse); }
            }
        );
    }
        
    /// <summary>
    /// Sends the level and stage filters as form fields without a token; access relies on the
    /// authorization-header flag set below.
    /// </summary>
    public override void GetAllQuestions(string levelFilter, string stageFilter, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        // This shared flag is set before the request is issued so the request layer can see it.
        // This method does not reset it afterwards.
        GameDataCtx.needAuthorizationHeader = true;
        string url = GameDataConstant.APIBaseURL + "privateUse/getAllQuestions";

        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add("levelId", levelFilter);
        paramDict.Add("stageId", stageFilter);

        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, url, paramDict,
            (ServerResponse serverResponse) => {
                if(onDownloadSuccess != null) { onDownloadSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onDownloadFailure != null) { onDownloadFailure(errorResponse); }
            }
        );
    }

    /// <summary>
    /// Sends the token and group id to the group-details endpoint and passes the response through.
    /// </summary>
    public override void GetTeacherAssignedQuestions(string groupUniqueId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add("token", Singleton<AccountManager>.instance.Token);
        paramDict.Add("groupUniqueId", groupUniqueId);

        networkManager.PostRequest (GameDataConstant.ManagerType.Unknown, GameDataConstant.APIBaseURL + "collaboration/getGroupDetails", paramDict,
            (ServerResponse serverResponse) => {
                if(onDownloadSuccess != null) { onDownloadSuccess(serverResponse); }
            },
            (ErrorResponse errorResponse) => {
                if(onDownloadFailure != null) { onDownloadFailure(errorResponse); }
            }
        );
    }
    
    /// <summary>
    /// Downloads a stage image for a language and hands back a sprite built from it. On failure it
    /// retries first with the root language, then with the general image, and stops after that.
    /// </summary>
    public override void GetStageImageByRelativePath(string imageRelativePath, LanguageManager.LangType langType, Action<Sprite> onFinished){
        string langCodeForAPI = "";
        switch(langType){
            case LanguageManager.LangType.SimplifiedChinese:
                langCodeForAPI = "sc"; break;
            case LanguageManager.LangType.TraditionalChinese:
                langCodeForAPI = "tc"; break;
            case LanguageManager.LangType.Spanish:
                langCodeForAPI = "es"; break;
            case LanguageManager.LangType.Thai:
                langCodeForAPI = "th"; break;
            case LanguageManager.LangType.Korean:
                langCodeForAPI = "kr"; break;
            default: //English
                langCodeForAPI = "en"; break;
        }
        // The language code sits between the base folder and the relative path. Thai with
        // "/images/Stage_3.png" gives the folder path followed by "th/images/Stage_3.png".
        string fullPath = GameDataConstant.WebGLStageImagesResourcesFolderPath + langCodeForAPI + imageRelativePath;
        Action<Texture> onTextureDownloadedSuccess = delegate(Texture texture){
            // The downloaded texture is cast to Texture2D and wrapped in a sprite that covers the
            // whole image, with its pivot at the centre (0.5, 0.5).
            Sprite tempSprite = Sprite.Create((Texture2D)texture, new Rect(0,0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            if(onFinished != null){ onFinished(tempSprite); }
        };
        Action<ErrorResponse> onTextureDownloadedFailure = delegate(ErrorResponse errorResponse){
            //If the server cannot find the image in the current language, we will use the root language first. 
            //If the image is not found in root language, go for the general image to avoid error.
            if(langType != GameSetting.GetRootLanguage()){
                Debug.LogError("Stage image " + imageRelativePath + " not found for language " + langType + ". Now try with root language.");
                // The retry keeps the same relative path and callback. When it fails too, langType
                // now equals the root language, so control moves to the general-image branch.
                GetStageImageByRelativePath(imageRelativePath, GameSetting.GetRootLanguage(), onFinished);
            } else {
                //The image is not found in the root language either. Now let's go and find the General_1.png, the general stage image
                if(imageRelativePath != "/images/General_1.png"){
                    Debug.LogError("Stage image " + imageRelativePath + " not found. Now try with general image.");
                    // The general image is requested in the current language, which is already the
                    // root language here. Its own failure lands in the branch below.
                    GetStageImageByRelativePath("/images/General_1.png", langType, onFinished);
                } else {
                    // The chain ends here without invoking onFinished, so the caller receives no
                    // sprite and no signal. At most three downloads happen: the requested
                    // language, the root language and the general image.
                    Debug.LogError("General stage image also not found.");
                }
            }
        };
        networkManager.DownloadImage(fullPath, 
            onTextureDownloadedSuccess, 
            onTextureDownloadedFailure
        );
    }

    public override void GetLevelDetailsJSONByProgramType(LCEnum.ProgramType programType, Action<LCLevelDetailsCollection> onFinished){
        //This API Call is a tricky one. We have combined all information (levels and stages) of a given program (coding party, HOC, learning kit, EXP, main) into one single JSON and stored it on the server.

        string fullPath = GameDataConstant.WebGLLevelDetailsJSONFolderPath;

        // Each listed program type appends its own file name to the folder path. There is no
        // default case, so any other type leaves fullPath as the bare folder path.
        switch(programType){
            case LCEnum.ProgramType.Explorer: fullPath += "levelstage_explorer.json"; break;
            case LCEnum.ProgramType.FullVersion: fullPath += "levelstage_full_version.json"; break;
            case LCEnum.ProgramType.HourOfCode: fullPath += "levelstage_hour_of_code.json"; break;
            case LCEnum.ProgramType.LearningKit: fullPath += "levelstage_learning_kit.json"; break;
            case LCEnum.ProgramType.CodingParty: fullPath += "levelstage_coding_party_2019.json"; break;
        }

        // The response text in serverResponseCode is parsed as JSON into the collection, and
        // onFinished is then called with the result.
        Action<ServerResponse> onLevelDetailsJSONDownloadSuccess = delegate(ServerResponse serverResponse){
            LCLevelDetailsCollection lcLevelDetailsCollection = null;
            // An empty body and a parse exception are both only logged, and they return without
            // calling onFinished. The caller hears nothing in those cases, unlike a download
            // failure.
            if(!string.IsNullOrEmpty(serverResponse.serverResponseCode)){
                try{
                    lcLevelDetailsCollection = GameUtil.GetClassFromJSONString<LCLevelDetailsCollection>(serverResponse.serverResponseCode);
                } catch(Exception e){
                    Debug.LogError("GetLevelDetailsJSONByProgramType JSON convert error :: " + e.Message);
                    return;
                }
            } else {
                Debug.LogError("GetClassFromWebGLStreamingJSONFile :: NULL OR EMPTY from " + fullPath);
                return;
            }
            
            if(onFinished != null){
                onFinished(lcLevelDetailsCollection);
            }
        };

        // A download failure is the only path on which onFinished receives null, so callers can
        // tell it apart from a successful parse.
        Action<ErrorResponse> onLevelDetailsJSONDownloadFailure = delegate(ErrorResponse errorResponse){
            Debug.LogError("GetClassFromWebGLStreamingJSONFile failure :: " + errorResponse.message);

            // A download failure is reported to the caller with a null collection.
            if(onFinished != null){
                onFinished(null);
            }
        };

        networkManager.GetRequest(GameDataConstant.ManagerType.Unknown, fullPath, null,
            onLevelDetailsJSONDownloadSuccess,
            onLevelDetailsJSONDownloadFailure
        );
    }


    public override void SendARBGResultToServer(List<ThunderGoQuestion> thunderGoQuestions, List<EntireTrial> entireTrials, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure){

    }
    public override void GetClassroomLevelAndChapterJson(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
        
    }
    public override void GetClassroomMaterialListJson(int lessonId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {

    }
    public override void GetClassroomMaterialDetailJson(string uuid, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {

    }
    public override void SendUserCreatedMapToServer(int trapCount, int goodCrystalCount, JSONNode mapJson, JSONNode answerJson, string creatorName, string creatorEmail, Action<ServerResponse> onSuccess = null, Action<ErrorResponse> onFailure = null)
	{

	}
    public override void GetCreativeSpaceQuestionList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure, string pageUrl = "")
	{

	}
    public override void GetCreativeSpacePopularQuestionList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
	{
		
	}
    public override void GetCreativeSpaceQuestionDetail(string uniqueId, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
	{

	}
    public override void CallQRCodeAPI(string scannedString, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
	{
		
	}
    public override void SendCreativeSpaceQuestionResultToServer(string playerName, EntireTrial entireTrial, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
	{
		
	}
    public override void GetClassroomCollaborationQuestionDetail(int players, string difficulty, Action<LCMapDataInfo> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
	{

	}
    public override void GetClassroomQuestionList(string uuid, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
    }
    public override void GetClassroomQuestionDetail(string uuid, Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
    {
    }
    public override void SendClassroomResultToServer(EntireTrial entireTrial, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure)
	{
		
	}
    public override void GetStudentGameReportList(Action<ServerResponse> onDownloadSuccess, Action<ErrorResponse> onDownloadFailure)
	{
		
	}
    public override void ActivateLearningKit(string activationCode, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure){
        
    }
    public override void RequestVerifyEmail(Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure){

    }
    public override void Register(string username, string password, string loginType, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure){

    }
    public override void GetCollabClassroomStudentList(Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure){

    }
    /// <summary>
    /// Declared with new rather than override, so it hides the base method. A call through a
    /// base-typed reference goes straight to the base version, while a call through this type
    /// forwards to it unchanged.
    /// </summary>
    public new void PostPLLog(PLLogAnalyticsDetails.LogType plLogType, string bodyString, Action<ServerResponse> onSuccess, Action<ErrorResponse> onFailure){
        base.PostPLLog(plLogType, bodyString, onSuccess, onFailure);
    }


    #region Util Methods
    /// <summary>
    /// Serializes each trial with ConstructEntireTrialJSONNode, joins the strings with commas,
    /// wraps them in brackets and parses the result back into a JSONArray. The callers in this
    /// class check for a null or empty list before calling.
    /// </summary>
    private JSONArray ConstructSyncDataJSONArray(List<EntireTrial> entireTrialList, bool isSavedData){
        // A null or empty list yields null rather than an empty array.
        if(entireTrialList == null || entireTrialList.Count == 0) { return null; }
        List<string> strList = new List<string>();
        foreach(EntireTrial et in entireTrialList){
            JSONNode individualEntireTrial = ConstructEntireTrialJSONNode(et, isSavedData);
            strList.Add(individualEntireTrial.ToString());
        }
        string strToPost = string.Join(",", strList.ToArray());

        // For two trials this builds "[{...},{...}]". Parsing it gives an array whose elements
        // keep the order of entireTrialList.
        strToPost = "[" + strToPost + "]";

        JSONArray trialResultArray = JSONNode.Parse(strToPost).AsArray;

        return trialResultArray;
    }

    /// <summary>
    /// Flattens one trial record into a JSON object. The isSavedData flag chooses between session
    /// fields (token, lang) for a live submission and record fields (userId, createdAt) for stored
    /// offline data.
    /// </summary>
    private JSONNode ConstructEntireTrialJSONNode(EntireTrial entireTrial, bool isSavedData){
        JSONNode tempDictionary = new JSONClass();
        // The live branch maps the current language to sc, tc or en in the same way as
        // SendResultToServer, so every other language becomes "en".
        if(!isSavedData){
            tempDictionary["token"] = Singleton<AccountManager>.instance.Token;

            string lang = "";
            if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.SimplifiedChinese){
                lang = "sc";
            } else if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.TraditionalChinese){
                lang = "tc";
            } else {
                lang = "en";
            }

            tempDictionary["lang"] = lang;
        } else {
            //This is offline data, we need userId and timestamp to be submitted to the server.
            tempDictionary["userId"] = entireTrial.user_id.ToString();
            // Both values come from the stored record and are converted to strings, rather than
            // being taken from the current session.
            tempDictionary["createdAt"] = entireTrial.timestamp.ToString();
        }

        // questionId and status are copied from the record as-is. Only difficulty is conditional,
        // as the check below shows.
        tempDictionary["questionId"] = entireTrial.question_id;
        tempDictionary["status"] = entireTrial.status;

        if(!string.IsNullOrEmpty(entireTrial.difficulty)){
            //Difficulty is only put into our JSON when it is not empty.
            tempDictionary["difficulty"] = entireTrial.difficulty;
        }

        // trials_json is parsed as an object. Its top-level keys are then copied into this node
        // after the fixed fields, so they appear as siblings of questionId and status.
        JSONNode trialJSONNode = JSONNode.Parse(entireTrial.trials_json).AsObject;

        // Only the first level of trials_json is merged. Nested values are added as whole subtrees
        // under their original keys.
        foreach(KeyValuePair<string, JSONNode> kv in trialJSONNode.AsObject){
            tempDictionary.Add(kv.Key, kv.Value);
        }
            
        return tempDictionary;
    }
    #endregion
}
