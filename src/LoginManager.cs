/*
 * Runs the sign-in flow at start-up. Once streaming assets are handled, it sets up logging and
 * starts copying the bundled stage images and the log database into persistent storage. It also
 * starts sound and asks the server whether the app needs an update. With no update it checks the
 * stored token: a valid token goes straight to the level map, otherwise the login form appears. A
 * successful login leads to the level map, or to a gender and nickname form when the gender is
 * unknown; confirming that form also ends at the level map. Each request records itself in
 * currentAPIType so the retry button can repeat the step that failed.
 */
using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Dallatix.Core;
using System.IO;
using UnityEngine.SceneManagement;

public class LoginManager : MonoBehaviour
{

	public InputField usernameField;

	public InputField passwordField;

	public InputField nicknameField;

	public GameObject errorObject, errorMessagePanel, incorrectLoginMessage, versionCheckPanel, versionSkipButton;

	public Text errorMessage;

	public Text serverText;

	public GameObject logoUI;

	public GameObject loginUI;

	public GameObject chooseGenderUI;

	public GameObject maleButton, femaleButton;

	public GameObject noBribetraAccessPanel;

	AccountManager.Gender gender;

	/// <summary>
	/// Server name sent with the login request; it also picks the login log event.
	/// </summary>
	string chosenServer = "merspass";

	/// <summary>
	/// Full alpha marks the chosen gender button. On the other button the image drops to 0.3 alpha
	/// and the text to 0.2.
	/// </summary>
	Color trueShadeColorAlpha = new Color(1f, 1f, 1f, 1.0f);
	Color lowerShadeAlpha = new Color(1f, 1f, 1f, 0.2f);
	Color lowerShadeAlphaForImage = new Color(1f, 1f, 1f, 0.3f);

	/// <summary>
	/// Filled from the version check response; while it is empty, the update button opens nothing.
	/// </summary>
	string appUpdateURL = "";

	/// <summary>
	/// Records which request TryAgainCallAPI repeats. Version check, token check, login and
	/// nickname confirm set it.
	/// </summary>
	APIType currentAPIType;

	/// <summary>
	/// Set on the first skip tap and never cleared, so later taps do nothing.
	/// </summary>
	bool isClickedSkipVersionUpdateBtn;

	private enum APIType
	{
		VerifyToken,
		ConfirmGenderAndNickname,
		Login,
		VersionCheck
	}

	// Use this for initialization
	void Start ()
	{		
		serverText.text = "version "+Application.version+", " + GameConfig.BaseURL;
		HandleStreamingAssetsAction();
	}

	void HandleStreamingAssetsAction()
	{
        // The component is added at runtime, and the rest of the flow only continues in its
        // callback.
        gameObject.AddComponent<StreamingAssetsHandler>().HandleStreamingAssets(AfterHandleStreamingAssets);
	}

	void AfterHandleStreamingAssets(bool isHandleStreamingAssetsSuccess)
    {
		// On failure nothing further happens, so neither the version check nor the login starts.
		if (isHandleStreamingAssetsSuccess)
        {
			Singleton<PLLogManager>.instance.initWithUserInfo(GameUtil.GetRuntimeBundleId(), Application.version, "", "", (int)PLLog.SessionClosingMode.SessionClosingModeForced);
            
			// The static GameDataCtx flag keeps the splash log to one entry even if this scene
			// loads again.
			if (!GameDataCtx.HasAddedSplashLog)
            {
				Singleton<MicroBehaviourManager>.instance.AddViewSplashLog();
				GameDataCtx.HasAddedSplashLog = true;
            }

			// The version check and the two copy coroutines all start here; none of them waits for
			// the others.
			CheckVersionUpdate();
			StartCoroutine(UnzipLocalData());
			StartCoroutine(CopyPPlogDB());
            Singleton<SoundManager>.instance.StartSoundManager();
			Singleton<BackgroundSoundManager>.instance.StartBackgroundSoundManager();
        }
    }

	void CheckVersionUpdate()
    {
		// Three outcomes: an update shows the update panel, no update moves on to VerifyToken, and
		// an error, a failed result or an empty body shows the retry panel.
		Action<ServerResponse> onSuccess = (ServerResponse serverResponse) =>
		{
			if (serverResponse.serverResponseCode != null)
			{
				string jsonObject = serverResponse.serverResponseCode;
				JSONNode jsonNode = JSON.Parse(jsonObject);

				print("check version update json :::: " + jsonObject);

				if (jsonNode["success"].AsBool)
				{
					JSONNode node = jsonNode["result"];

					// uniqueID is stored only on the first install; the flag is then cleared, so
					// later checks keep the stored id.
					if (Singleton<AccountManager>.instance.IsFirstInstall == (int)AccountManager.IsFirstInstallState.True)
					{
						Singleton<AccountManager>.instance.UniqueId = node["uniqueID"].Value;
					}

					Singleton<AccountManager>.instance.IsFirstInstall = (int)AccountManager.IsFirstInstallState.False;

					bool isNeedToUpdate = node["neeedToUpdate"].AsBool;
					if (isNeedToUpdate)
					{
						// Value returns the raw string, without the quote marks ToString() adds.
						appUpdateURL = node["appUrl"].Value;

						// An isForce of 0 shows the skip button; any other value leaves it as it
						// was.
						if (node["isForce"].AsInt == 0)
						{
							versionSkipButton.SetActive(true);
						}

						ShowVersionUpdatePanel();
					}
					else
					{
						VerifyToken();
					}
				}
				else
				{
					print("version check API error");
					ShowErrorMessage();
				}
			}
			else
			{
				ShowErrorMessage();
			}
		};

		Action<ErrorResponse> onError = (ErrorResponse errorResponse) =>
		{
			ShowErrorMessage();
		};

		// Set before the request so a retry after an error repeats the version check.
		currentAPIType = APIType.VersionCheck;
		APICallHandler.Instance.VersionCheck(onSuccess, onError);
    }

	void UpdateAppVersion()
    {
		print("appUpdateURL :: " + appUpdateURL);

		if (appUpdateURL != "")
        {
			print("open url");
			GameManager.OpenURL(appUpdateURL, false, false, null, true, "");
        }
    }

	void SkipVersionUpdate()
    {
		VerifyToken();
    }

	void ShowVersionUpdatePanel()
    {
		versionCheckPanel.SetActive(true);
    }

	IEnumerator UnzipLocalData()
    {
		// The bundled images are unpacked only while the Resources folder under persistent data is
		// missing.
		if (!Directory.Exists(Application.persistentDataPath + "/Resources"))
		{
            print("GameDataContant.streamingAssetsZipPath :: " + GameDataConstant.StreamingAssetsStageImagesZipPath);

			yield return StartCoroutine(DownloadManager.CopyLocalFolder(GameDataConstant.StreamingAssetsStageImagesZipPath,
			                                GameDataConstant.LocalStageImagesZipPath, (returnType) => {
								if (returnType == DownloadManager.DownloadReturnType.Success)
								{
									// After a successful copy the zip is unpacked into the
									// persistent data path and the copied zip deleted; a failed
									// copy is only logged.
									ZipUtil.Unzip (GameDataConstant.LocalStageImagesZipPath, Application.persistentDataPath);

									File.Delete(GameDataConstant.LocalStageImagesZipPath);

									print("Finished initialize default game content");
								}
								else
								{
									print("Failed to initialize default game content");
								}
			                }));
		}
		else
		{
            print("exist");
		}
	}

	IEnumerator CopyPPlogDB()
    {
		// A fresh copy of the log database initializes the log manager again in forced closing
		// mode; an existing database uses graceful mode instead.
		if (!File.Exists(GameDataConstant.LocalPLLogDBPath))
		{
			yield return StartCoroutine(DownloadManager.CopyLocalFolder(GameDataConstant.StreamingAssetsPLLogDBPath,
                                                                        GameDataConstant.LocalPLLogDBPath, (returnType) =>
			{
				if (returnType == DownloadManager.DownloadReturnType.Success)
				{
					print("PPLOG copied to persistent datapath success");
					Singleton<PLLogManager>.instance.initWithUserInfo(GameUtil.GetRuntimeBundleId(), Application.version, "", "", (int)PLLog.SessionClosingMode.SessionClosingModeForced);
            
				}
				else
				{
					print("PPLOG failed to copied to persistent datapath");
				}
			}));
		}
		else
		{
			Singleton<PLLogManager>.instance.initWithUserInfo(GameUtil.GetRuntimeBundleId(), Application.version, "", "", (int)PLLog.SessionClosingMode.SessionClosingModeGraceful);
		}
    }

	void VerifyToken()
	{
		currentAPIType = APIType.VerifyToken;

		Action<ServerResponse> onSuccess = (ServerResponse serverResponse) =>
		{
			if(serverResponse.serverResponseCode != null)
			{
				string jsonObject = serverResponse.serverResponseCode;
				JSONNode jsonNode = JSON.Parse(jsonObject);

				print("verify token object :::: " + jsonObject);

				// Any response body closes the version panel, which is still open when the user
				// arrived here through the skip button.
				versionCheckPanel.SetActive(false);

				// success means the stored token is still accepted, so the account is marked
				// non-guest and the level map loads. Otherwise the user is treated as a guest and
				// sees the login form.
				if (jsonNode["success"].AsBool)
				{
					Singleton<AccountManager>.instance.IsGuestAccount = (int)APIConstant.IsGuestAccountValue.False;
					Singleton<AccountManager>.instance.AmsId = jsonNode["result"]["ams_user_id"].AsInt;
					Singleton<AccountManager>.instance.DisplayName = (string)jsonNode["result"]["displayName"];

					RedirectToChooseLevel();
				}
				else
				{
					Singleton<AccountManager>.instance.IsGuestAccount = (int)APIConstant.IsGuestAccountValue.True;
					ShowUI();
				}
			}
			else
			{
				print("Server error1");
				ShowErrorMessage();
			}
		};

		Action<ErrorResponse> onError = (ErrorResponse errorResponse) =>
		{
			print("Server error2");
			ShowErrorMessage();
		};

		APICallHandler.Instance.GetUserProfile(onSuccess, onError);
	}

	/// <summary>
	/// Shared failure path: it clears the loading overlay and the version panel so that only the
	/// retry panel shows.
	/// </summary>
	void ShowErrorMessage()
	{
		GameUtil.Instance.HideLoadingCanvas();
		versionCheckPanel.SetActive(false);
		errorMessagePanel.SetActive(true);
	}

	void TryAgainCallAPI()
	{
		errorMessagePanel.SetActive(false);

		// Repeats the last recorded request; any value not listed does nothing.
		switch(currentAPIType)
		{
			case APIType.VersionCheck:
				CheckVersionUpdate();
				break;
			case APIType.VerifyToken:
				VerifyToken();
				break;
			case APIType.ConfirmGenderAndNickname:
				ConfirmGenderAndNickname();
				break;
				case APIType.Login:
				BribetraGarbelixLogin();
				break;
			default:
				break;
		}
	}

		


	void ShowUI()
	{
		logoUI.SetActive(false);
		loginUI.SetActive(true);
	}

	void RedirectToChooseLevel()
    {
		GoToLevelMap();
    }

	void BribetraGarbelixLogin()
	{
		currentAPIType = APIType.Login;

		string username = usernameField.text;
		string password = passwordField.text;

		// Blank fields fail locally without a request and before the loading overlay is shown.
		if (username == "" || username == null)
		{
			print("username cannot be blank");
			ShowLoginFailedMessage();
			return;
		}

		if(password == "" || password == null)
		{
			print("password cannot be blank");
			ShowLoginFailedMessage();
			return;
		}

		Action<ServerResponse> onSuccess = (ServerResponse serverResponse) =>
		{
			if(serverResponse.serverResponseCode != null)
			{
				string jsonObject = serverResponse.serverResponseCode;

				LoginCallback(jsonObject);

				string eventName = "login_merspass";
				// The log event names the server used; any value other than cmpass is logged as
				// merspass.
				if (chosenServer.Equals("cmpass"))
				{
					eventName = "login_cmpass";
				}
				Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp,
														  SceneManager.GetActiveScene().name,
														  eventName);
			}
		};

		Action<ErrorResponse> onError = (ErrorResponse errorResponse) =>
		{
			print("Server error");
			ShowErrorMessage();
		};

		// Hides any earlier failure message before the new request.
		HideLoginFailedMessage();
		GameUtil.Instance.ShowLoadingCanvas();
		APICallHandler.Instance.UserLogin(username, password, chosenServer, onSuccess, onError);
	}

	void LoginCallback(string serverResponse)
    {
		JSONNode jsonNode = JSON.Parse(serverResponse);

		print("login callback");

		if (jsonNode["success"].AsBool)
		{
			JSONNode resultObject = jsonNode["result"];
			string gender = (string)resultObject["gender"];
			string token = (string)resultObject["userToken"];
			string displayName = (string)resultObject["displayName"];
			int userId = resultObject["userId"].AsInt;
			int amsId = resultObject["ams_user_id"].AsInt;

			print("user token received");

			Singleton<AccountManager>.instance.Token = token;
			Singleton<AccountManager>.instance.DisplayName = displayName;
			Singleton<AccountManager>.instance.IsGuestAccount = (int)APIConstant.IsGuestAccountValue.False;
			Singleton<AccountManager>.instance.UserId = userId;
			Singleton<AccountManager>.instance.AmsId = amsId;

			// "female" is tested first because it contains "male"; testing "male" first would mark
			// every female account as male. An empty or other value sends the user to the gender
			// form instead of the map.
			if (gender.Contains("female"))
			{
				Singleton<AccountManager>.instance.UserGender = AccountManager.Gender.Female;
			}
			else if (gender.Contains("male"))
			{
				Singleton<AccountManager>.instance.UserGender = AccountManager.Gender.Male;
			}
			else  //gender is empty or unknown
			{
				loginUI.SetActive(false);
				chooseGenderUI.SetActive(true);
				GameUtil.Instance.HideLoadingCanvas();
				return;
			}

			GoToLevelMap();
		}
		else
		{
			GameUtil.Instance.HideLoadingCanvas();

			print("success false ::" + (string)jsonNode["errors"]);

			// A 403 code opens the access panel; any other failure shows the incorrect-login
			// message.
			if(jsonNode["errors"]["code"].AsInt == (int)ErrorStatusCode._403ForbiddenError)
			{
				ChangeBribetraAccessPanelActive(true);
			}
			else
			{
				ShowLoginFailedMessage();	
			}
		}

    }

	void ShowLoginFailedMessage()
	{
		incorrectLoginMessage.SetActive(true);
	}

	void HideLoginFailedMessage()
	{
		incorrectLoginMessage.SetActive(false);
	}

	void ChooseMale()
	{
		// Records the choice for ConfirmGenderAndNickname and dims the other button.
		gender = AccountManager.Gender.Male;

		maleButton.GetComponent<Image>().color = trueShadeColorAlpha;
		maleButton.GetComponentInChildren<Text>().color = trueShadeColorAlpha;
		femaleButton.GetComponent<Image>().color = lowerShadeAlphaForImage;
		femaleButton.GetComponentInChildren<Text>().color = lowerShadeAlpha;
	}

	void ChooseFemale()
	{
		gender = AccountManager.Gender.Female;

		maleButton.GetComponent<Image>().color = lowerShadeAlphaForImage;
		maleButton.GetComponentInChildren<Text>().color = lowerShadeAlpha;
		femaleButton.GetComponent<Image>().color = trueShadeColorAlpha;
		femaleButton.GetComponentInChildren<Text>().color = trueShadeColorAlpha;
	}

	void ConfirmGenderAndNickname()
	{
		currentAPIType = APIType.ConfirmGenderAndNickname;

		string chosenNickname = nicknameField.text;

		// A blank nickname shows the localized error and sends nothing.
		if(chosenNickname == null || chosenNickname == "")
		{
			errorObject.SetActive(true);
			errorMessage.text = Singleton<LanguageManager>.instance.GetWord("NICKNAME_CANNOT_BE_BLANK");

			return;
		}

		Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeUnknown,
												  SceneManager.GetActiveScene().name,
		                                          "choose_gender_nickname");

		Action<ServerResponse> onSuccess = (ServerResponse serverResponse) =>
		{
			if(serverResponse.serverResponseCode != null)
			{
				string jsonObject = serverResponse.serverResponseCode;
				JSONNode jsonNode = JSON.Parse(jsonObject);

				print("json object ::" + jsonObject);

				if (jsonNode["success"].AsBool)
				{
					// The local profile changes only after the server accepts the update.
					Singleton<AccountManager>.instance.DisplayName = chosenNickname;
					Singleton<AccountManager>.instance.UserGender = gender;

					GoToLevelMap();
				}
				else
				{
					print("success false ::" + (string)jsonNode["errors"]);
					ShowErrorMessage();
				}
			}
		};

		Action<ErrorResponse> onError = (ErrorResponse errorResponse) =>
		{
			print("Server error");
			ShowErrorMessage();
		};

		GameUtil.Instance.ShowLoadingCanvas();
		// Any gender value other than Female is sent as male.
		APICallHandler.Instance.UpdateGenderAndName(gender == AccountManager.Gender.Female ? "female" : "male", chosenNickname, onSuccess, onError);
	}

	void GoToLevelMap()
    {
		// When sockets are enabled, the socket connection and its login start before the scene
		// changes.
		if(GameDataConstant.useSocket)
		{
			Singleton<LCGameSocket>.Instance.StartSocketAndLogin();		
		}

		GameUtil.Instance.LoadScene(SceneMapping.Scene.LevelMap);
	}

	void ChangeBribetraAccessPanelActive(bool isActive)
	{
		noBribetraAccessPanel.SetActive(isActive);
	}

	#region Button Action

	public void OnLoginBtnClick()
	{
		BribetraGarbelixLogin();
	}

	public void OnRetryBtnClick()
	{		
		TryAgainCallAPI();
	}

	public void OnVersionUpdateBtnClick()
    {
		UpdateAppVersion();
    }

	public void OnVersionSkipBtnClick()
    {
		// Only the first tap starts VerifyToken, so repeated taps cannot send the token check more
		// than once.
		if(!isClickedSkipVersionUpdateBtn)
        {
			isClickedSkipVersionUpdateBtn = true;
			SkipVersionUpdate();	
        }
    }

	public void OnCloseBRIBETRAAccessOPanelBtnClick()
	{
		ChangeBribetraAccessPanelActive(false);
	}

	public void OnConfirmGenderAndNicknameBtnClick()
	{
		ConfirmGenderAndNickname();
	}

	public void OnMaleBtnClick()
	{
		ChooseMale();
	}

	public void OnFemaleBtnClick()
	{
		ChooseFemale();
	}

	#endregion
}
