/*
 * Runs the level and stage selection screens. ChooseLevelManager requests the level list and
 * builds one level tile per entry, and on later replies only rewrites the texts of the tiles it
 * already built. LevelMapManager requests the stage list for the chosen level, fills the stage
 * objects already placed in that level's container, shows description and locked dialogs, and
 * starts the single-player game. Both treat a null reply body or a transport error as a failure
 * that shows a retry message, and an unsuccessful reply whose errors mention a token as an expired
 * session. The stage page's scroll position is carried between scenes in GameDataCtx.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Dallatix.Core;
using Dallatix.LocalData;
using AOT;

public class ChooseLevelManager : MonoBehaviour
{
    public Transform levelsParent;
    public GameObject levelPrefab;
    public GameObject generalErrorMessage;
    public GameObject chooseLevelCanvas;

    void Start()
    {
        // Zeroing the saved stage scroll makes the stage page next open scrolled to its start.
        GameDataCtx.stagePageScrollValue = 0f;
        GetAllLevels();
    }

    public void TryAgainButton()
    {
        generalErrorMessage.SetActive(false);
        GetAllLevels();
    }

    public void GetAllLevels()
    {
        Action<ServerResponse> completion = (serverResponse) =>
        {
            // serverResponseCode carries the JSON reply text; null counts as a failed request.
            if (serverResponse.serverResponseCode != null)
            {
                var N = SimpleJSON.JSON.Parse(serverResponse.serverResponseCode);
                print(N);
                if (N["success"].AsBool)
                {
                    var resultArray = N["result"].AsArray;
                    // An empty parent means this is the first reply; afterwards tiles are kept and
                    // matched to entries by index.
                    if (levelsParent.childCount == 0)
                    {
                        CreateAllLevels(resultArray);
                    }
                    else
                    {
                        UpdateLevelLanguage(resultArray);
                    }
                }
                else
                {
                    string errorMessage = N["errors"].ToString();
                    print("error message:: " + errorMessage);
                    // Only errors whose text contains Token raise the expired-session popup; other
                    // failures are just logged.
                    if (errorMessage.Contains("Token"))
                    {
                        AccountManager.Instance.ShowTokenExpiredAlertPopup();
                    }
                }
            }
            else
            {
                generalErrorMessage.SetActive(true);
            }
        };

        Action<ErrorResponse> errorCompletion = (errorResponse) =>
        {
            print("Server error");
            generalErrorMessage.SetActive(true);
        };

        APICallHandler.Instance.GetLevelList(completion, errorCompletion);
    }

    public void CreateAllLevels(SimpleJSON.JSONArray resultArray)
    {
        print(resultArray);
        for (int i = 0; i < resultArray.Count; i++)
        {
            var levelObject = Instantiate(levelPrefab, levelsParent, false);
            var levelData = resultArray[i];
            // imagePath is appended straight to persistentDataPath, so a path such as
            // /images/General_1.png names a file inside that folder.
            string filePath = Application.persistentDataPath + (string)levelData["imagePath"];
            print("filepath::" + filePath);
            Sprite levelSprite = null;
            // An image not yet on disk is requested for download and the tile is built with a null
            // sprite.
            if (!System.IO.File.Exists(filePath))
            {
                print("need to download");
                DownloadManager.instance.DownloadImage((string)levelData["imagePath"]);
            }
            else
            {
                levelSprite = DownloadManager.instance.GetImageByPath(filePath);
            }
            // The displayed number follows array order from 1 and is separate from the server id.
            int levelNumber = i + 1;
            // The stars text joins collected and total, for example 3/9.
            levelObject.GetComponent<LevelObject>().SetLevelObjectValues(levelNumber, levelData["id"].AsInt, (string)levelData["levelName"], (string)levelData["levelNickname"], (string)levelData["collectedStars"] + "/" + (string)levelData["totalStars"], (string)levelData["imagePath"], levelSprite);
        }

        GeneralLoadingScreen.instance.HideLoadingScreen();
        chooseLevelCanvas.SetActive(true);

        if (AccountManager.Instance.TutorialState == AccountManager.TutorialStateType.NotStarted)
        {
            TutorialManager.instance.OpenTutorialPanel();
            string welcomeText = LanguageManager.Instance.GetWord("WELCOME_ABOARD");
            // The {1} placeholder in the localized welcome text is replaced with the user's
            // display name.
            welcomeText = welcomeText.Replace("{1}", AccountManager.Instance.DisplayName);
            TutorialManager.instance.SetTutorialTexts(welcomeText);
        }
    }

    public void UpdateLevelLanguage(SimpleJSON.JSONArray resultArray)
    {
        // Tile i is updated from entry i, so the reply must list levels in the order the tiles
        // were created and no more of them.
        for (int i = 0; i < resultArray.Count; i++)
        {
            var levelData = resultArray[i];
            levelsParent.GetChild(i).gameObject.GetComponent<LevelObject>().UpdateTextValues((string)levelData["levelName"], (string)levelData["levelNickname"]);
        }
    }
}

/// <summary>
/// Stage map page for the chosen level: builds the stage objects from the server list, remembers
/// the selected stage and scroll position, and launches a stage.
/// </summary>
public class LevelMapManager : MonoBehaviour
{
    /// <summary>
    /// Description data for a stage; OpenDescriptionPanel shows the objective and only the first
    /// image-and-text entry.
    /// </summary>
    [Serializable]
    public class StageInfo
    {
        public string objective;
        public List<ImagesAndText> imagesAndText;
    }
    [Serializable]
    public class ImagesAndText
    {
        public string image;
        public string text;
    }
    public GameObject stageDescriptionPanel;
    public GameObject stageDescriptionPanelSmall;
    public ScrollRectSnap scrollRectSnap;
    public Image userGenderImage;
    public Sprite femaleAstronautSprite;
    public Text usernameText;
    public Transform stageParent;
    /// <summary>
    /// Index 0 belongs to the container of level key 1, index 1 to the other container.
    /// </summary>
    public ScrollRect[] levelScrollRect;
    public GameObject levelOneStageContainer;
    public GameObject levelTwoStageContainer;
    public GameObject generalErrorMessage;
    public GameObject loadingImage;
    public LevelMapPaging levelMapPaging;
    public GameObject lockedDialog;
    /// <summary>
    /// Every label gets the language's font; the first one is also the locked dialog's message
    /// text.
    /// </summary>
    public Text[] localizedLabels;

    /// <summary>
    /// Stage whose rocket ship was last shown; its ship is hidden when another stage takes its
    /// place.
    /// </summary>
    LevelStageObject lastStageObject;
    int selectedStageNumber = 0;
    /// <summary>
    /// When set, the next successful reply clears it instead of destroying the loading image.
    /// </summary>
    [HideInInspector]
    public bool updateStageLanguage;

    /// <summary>
    /// Stage titles and objectives by stage index, sized for seven stages and read by the paging
    /// texts.
    /// </summary>
    private string[] stageNumTexts = new string[7];
    private string[] stageNameTexts = new string[7];
    /// <summary>
    /// Keeps the stage tutorial from starting again when CreateStages runs for a later reply.
    /// </summary>
    private bool isTutorialStarted;

    void Start()
    {
        // The container must be chosen before the request, since CreateStages fills stageParent's
        // children.
        InitStageContainer();
        GameDataCtx.stageIds = "";
        GameDataCtx.stageNums = "";
        InitProfile();
        GetStageLevels();
        // Subscribing to the static event here and removing it in OnDestroy stops a destroyed page
        // from being called; the direct call applies the current language at once.
        LanguageManager.onLangChangeEvent += OnLangChanged;
        OnLangChanged();
    }

    private void OnDestroy()
    {
        LanguageManager.onLangChangeEvent -= OnLangChanged;
    }

    private void OnLangChanged()
    {
        var font = LanguageManager.Instance.GetFont();
        foreach (var lbl in localizedLabels)
        {
            lbl.font = font;
        }
        // Language changes overwrite the locked dialog text with the generic message, replacing
        // any message set by OpenLockedDialog.
        localizedLabels[0].text = LanguageManager.Instance.GetWord("LOCKED_DIALOG_TEXT");
    }

    public void InitProfile()
    {
        if (AccountManager.Instance.UserGender == AccountManager.Gender.Female)
        {
            userGenderImage.sprite = femaleAstronautSprite;
        }
        usernameText.text = AccountManager.Instance.DisplayName;
    }

    public void InitStageContainer()
    {
        // Key 1 selects level one; any other key selects level two. Both scroll rects get the
        // saved position, though only the chosen one is activated here.
        if (AccountManager.Instance.ChosenLevelKey == 1)
        {
            stageParent = levelOneStageContainer.transform;
            levelScrollRect[0].gameObject.SetActive(true);
        }
        else
        {
            stageParent = levelTwoStageContainer.transform;
            levelScrollRect[1].gameObject.SetActive(true);
        }

        levelScrollRect[0].horizontalNormalizedPosition = GameDataCtx.stagePageScrollValue;
        levelScrollRect[1].horizontalNormalizedPosition = GameDataCtx.stagePageScrollValue;
    }

    /// <summary>
    /// Called by GoToGame before the scene load, so coming back restores the page position through
    /// InitStageContainer.
    /// </summary>
    public void SaveScrollValue()
    {
        if (AccountManager.Instance.ChosenLevelKey == 1)
        {
            GameDataCtx.stagePageScrollValue = levelScrollRect[0].horizontalNormalizedPosition;
        }
        else
        {
            GameDataCtx.stagePageScrollValue = levelScrollRect[1].horizontalNormalizedPosition;
        }
    }

    public void TryAgainButton()
    {
        generalErrorMessage.SetActive(false);
        GetStageLevels();
    }

    public void GetStageLevels()
    {
        Action<ServerResponse> completion = (serverResponse) =>
        {
            if (serverResponse.serverResponseCode != null)
            {
                var N = SimpleJSON.JSON.Parse(serverResponse.serverResponseCode);
                if (N["success"].AsBool)
                {
                    var resultArray = N["result"].AsArray;
                    // Both branches build the stages; the flag only decides whether it is cleared
                    // or the loading image is destroyed.
                    if (updateStageLanguage)
                    {
                        CreateStages(resultArray);
                        updateStageLanguage = false;
                    }
                    else
                    {
                        CreateStages(resultArray);
                        // A destroyed Unity object compares equal to null, so later replies skip
                        // the destroy.
                        if (loadingImage != null)
                        {
                            Destroy(loadingImage);
                        }
                    }
                }
                else
                {
                    string errorMessage = N["errors"].ToString();
                    print("error message:: " + errorMessage);
                    if (errorMessage.Contains("Token"))
                    {
                        AccountManager.Instance.ShowTokenExpiredAlertPopup();
                    }
                }
            }
            else
            {
                generalErrorMessage.SetActive(true);
            }
        };

        Action<ErrorResponse> errorCompletion = (errorResponse) =>
        {
            print("Server error");
            generalErrorMessage.SetActive(true);
        };

        APICallHandler.Instance.GetStageList(completion, errorCompletion);
    }

    public void OpenLockedDialog(string message)
    {
        this.localizedLabels[0].text = message;
        lockedDialog.SetActive(true);
    }

    public void CloseLockedDialog()
    {
        lockedDialog.SetActive(false);
    }

    public void CreateStages(SimpleJSON.JSONArray resultArray)
    {
        for (int i = 0; i < resultArray.Count; i++)
        {
            // Stage objects are prebuilt children of stageParent, matched to reply entries by
            // index; each also receives its index and the total count.
            var stageObject = stageParent.GetChild(i).gameObject;
            var stageData = resultArray[i];
            var isUnlocked = stageData["unlocked"].AsBool;

            stageObject.GetComponent<EntireStageObject>()
                .SetStageDetail(stageData["stageId"].AsInt, i, resultArray.Count, stageData["stageName"], stageData["learningObjective"], isUnlocked, stageData["stages"].AsArray);
            stageNumTexts[i] = (string)stageData["stageName"];
            stageNameTexts[i] = (string)stageData["learningObjective"];
        }

        // The snap screen count follows the number of stages so paging stops at the last one.
        scrollRectSnap.screens = resultArray.Count;
        levelMapPaging.UpdateTexts();
        GeneralLoadingScreen.instance.HideLoadingScreen();

        if (!isTutorialStarted)
        {
            StageMapTutorial.instance.StartTutorial();
            isTutorialStarted = true;
        }

        ShowNextLevelPopUp();
    }

    public void ShowNextLevelPopUp()
    {
        var nextLevelPopUpFound = false;

        // Looks through every stage object of every stage for the chosen stage id; the first match
        // opens it, pages to its stage index and clears the flag. With no match the flag stays
        // set.
        if (GameDataCtx.showNextLevelPopUp)
        {
            for (int i = 0; i < stageParent.childCount; i++)
            {
                foreach (Transform item in stageParent.GetChild(i).gameObject.GetComponent<EntireStageObject>().stageObjectsParent)
                {
                    var levelStageObject = item.GetComponent<LevelStageObject>();

                    if (levelStageObject.stageId == AccountManager.Instance.ChosenStageId)
                    {
                        levelStageObject.SetStageLevel();
                        levelMapPaging.JumpToPage(i);
                        GameDataCtx.showNextLevelPopUp = false;
                        nextLevelPopUpFound = true;
                        break;
                    }
                }
                // The inner break only leaves the stage-object loop; this one ends the outer
                // search.
                if (nextLevelPopUpFound)
                {
                    break;
                }
            }
        }
    }

    public string[] GetStageNumTexts()
    {
        return stageNumTexts;
    }

    public string[] GetStageNameTexts()
    {
        return stageNameTexts;
    }

    public void UpdateStageName(SimpleJSON.JSONArray resultArray)
    {
        for (int i = 0; i < resultArray.Count; i++)
        {
            var stageData = resultArray[i];
            stageNumTexts[i] = (string)stageData["stageName"];
            stageNameTexts[i] = (string)stageData["learningObjective"];
        }
        levelMapPaging.UpdateTexts();
    }

    public void PreviousStageButton()
    {
    }

    public void NextStageButton()
    {
    }

    public void BackButton()
    {
        PLLogManager.Instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "back_to_planet");
        GeneralLoadingScreen.instance.ShowLoadingScreen();
        GameUtil.Instance.LoadScene(SceneMapping.Scene.LevelMap);
    }

    public void UpdateLastStageButton(GameObject _lastStageObject)
    {
        if (lastStageObject != null)
        {
            lastStageObject.rocketShip.SetActive(false);
        }
        lastStageObject = _lastStageObject.GetComponent<LevelStageObject>();
    }

    /// <summary>
    /// Disables every start button, then enables the one on the EntireStageObject four parents
    /// above the clicked button, so the button must sit at exactly that depth.
    /// </summary>
    public void ActivateStartButton(GameObject clickedStageButton)
    {
        foreach (Transform child in stageParent)
        {
            var childStartButton = child.GetComponent<EntireStageObject>().startButton;
            childStartButton.interactable = false;
        }
        var buttonParent = clickedStageButton.transform.parent.parent.parent.parent.GetComponent<EntireStageObject>();
        buttonParent.startButton.interactable = true;
    }

    public void OpenDescriptionPanel(StageInfo stageInfo)
    {
        // With no entries the full panel shows the objective with empty text and a default image.
        if (stageInfo.imagesAndText.Count == 0)
        {
            print("no image and text ");
            StageDescriptionPanel tempStageDescPanel = stageDescriptionPanel.GetComponent<StageDescriptionPanel>();
            stageDescriptionPanel.SetActive(true);
            tempStageDescPanel.SetObjectiveText(stageInfo.objective);
            tempStageDescPanel.SetImageText("", "/images/General_1.png", false);
        }
        else if (stageInfo.imagesAndText.Count > 0)
        {
            StageDescriptionPanel tempStageDescPanel = null;

            print("stageInfo.imagesAndText [0].image :: " + stageInfo.imagesAndText[0].image);
            print("stageInfo.imagesAndText [0].text :: " + stageInfo.imagesAndText[0].text);

            // A first entry with text but no image uses the small text-only panel; every other
            // first entry uses the full panel.
            if (stageInfo.imagesAndText[0].image == null && stageInfo.imagesAndText[0].text != null)
            {
                // show small panel with only text
                tempStageDescPanel = stageDescriptionPanelSmall.GetComponent<StageDescriptionPanel>();
                stageDescriptionPanelSmall.SetActive(true);
            }
            else
            {
                tempStageDescPanel = stageDescriptionPanel.GetComponent<StageDescriptionPanel>();
                stageDescriptionPanel.SetActive(true);
            }
            tempStageDescPanel.SetObjectiveText(stageInfo.objective);
            tempStageDescPanel.SetImageText(stageInfo.imagesAndText[0].text, stageInfo.imagesAndText[0].image, false);
        }
    }

    public void CloseDescriptionPanel()
    {
        PLLogManager.Instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "close_pop_up");
        stageDescriptionPanel.SetActive(false);
        stageDescriptionPanelSmall.SetActive(false);
        // While the tutorial is playing, closing the panel brings its arrow back.
        if (AccountManager.Instance.TutorialState == AccountManager.TutorialStateType.Playing)
        {
            StageMapTutorial.instance.SetTutorialArrowActive(true);
        }
    }

    public void GoToGame()
    {
        PLLogManager.Instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "enter_stage");
        GeneralLoadingScreen.instance.ShowLoadingScreen();
        SaveScrollValue();
        // Entering a stage from here starts a normal single-player game and marks the tutorial
        // completed.
        GameDataCtx.isDeveloperMode = false;
        AccountManager.Instance.TutorialState = AccountManager.TutorialStateType.Completed;
        GameDataCtx.isSinglePlayer = true;
        GameManager.LoadGameScene(GameDataCtx.InGameGameMode.Single);
    }
}
