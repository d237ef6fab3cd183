/*
 * Loads the user's progress, settles which level is chosen, then rebuilds the chapter panels for
 * that level and pages to a starting chapter. GetLevelList is the entry point. On success it runs
 * SetChosenLevel, SetCurrentLevelInfo and GetChapterList, and GetChapterList starts the
 * CreateChapters coroutine. The currentLevelInfo field is shared state: level loading,
 * chapter-focus events and question clicks each fill in parts of it, and its names are copied into
 * AccountManager when an unlocked question is picked. Static event handlers subscribed in Start
 * route question clicks to the stage description panel, whose button loads the game scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dallatix.Core;

//this class manages the chapter page
public class LKChapterPageManager : MonoBehaviour
{
    /// <summary>
    /// Collects level, stage and question ids and names. SetCurrentLevelInfo only overwrites the
    /// parts given non-default values, so earlier values remain until replaced.
    /// </summary>
    LearningCenterLevelManager.CurrentLevelInfo currentLevelInfo = new LearningCenterLevelManager.CurrentLevelInfo();
    public LKChapterPageUIManager uiManager;

    [Header("Chapter")]
    public ChapterPanelPaging chapterPanelPaging;
    public Transform chapterParent;
    public GameObject chapterPanelPrefab;

    public GameObject stageDescriptionPanel;

    /// <summary>
    /// Written only by SetCurrentLevelDetails, when SetLevelDetails reaches the level whose id
    /// matches AccountManager.ChosenLevelId.
    /// </summary>
    LCLevelDetails currentLevelDetails;
    int currentLevelOrder;

    public Transform levelSelectParent;
    public GameObject levelSelectPrefab;

    //the tapactions
    public GameObject[] missionPanelPrefabDrawer;

    private void Start() {
        // These events are static, so both handlers must be removed in OnDestroy. Otherwise the
        // static event would still reference this destroyed component.
        SelectQuestionPanelBase.SelectQuestionPanelClickEvent += OnSelectQuestionPanelBtnClicked;
        ChapterPanelPaging.FocusChapterChangedEvent += OnFocusChapterChanged;
    }

    private void OnDisable() {
        // Stops a CreateChapters coroutine that is still in its half-second wait. If that happens,
        // the loading screen is not hidden there and onFinished is not called.
        StopAllCoroutines();
    }

    private void OnDestroy() {
        SelectQuestionPanelBase.SelectQuestionPanelClickEvent -= OnSelectQuestionPanelBtnClicked;
        ChapterPanelPaging.FocusChapterChangedEvent -= OnFocusChapterChanged;
    }

    /// <summary>
    /// Hides the chapters and shows the loading screen. If a token exists, it fetches user progress
    /// first; otherwise it goes straight to onSuccess, which builds the chapters from data already
    /// held.
    /// </summary>
    public void GetLevelList(Action onFinished = null) 
    {
        chapterParent.gameObject.SetActive(false);

        GeneralLoadingScreen.instance.ShowLoadingScreen();

        Action onSuccess = () => {            
            List<LCLevelDetails> levelDetailsList = AccountManager.Instance.GetLevelManager_LC().GetLevelDetailsList(AccountManager.Instance.LCSelectedProgramType);
            
            print("is guest account:::" + AccountManager.instance.IsGuestAccount);

            // The level is chosen in this order: the saved ChosenLevelId, then DefaultLevelId,
            // then the first level. For example, with ChosenLevelId -1 and DefaultLevelId 5,
            // SetChosenLevel(false, 5) runs; if 5 has no order in the selected program type, it
            // falls back to order 1.
            if(levelDetailsList != null && levelDetailsList.Count > 0) {
                
                if(AccountManager.instance.ChosenLevelId == -1) {    
                    if(AccountManager.Instance.DefaultLevelId != -1) {
                        SetChosenLevel(false, AccountManager.Instance.DefaultLevelId);
                    }
                    else {
                        SetChosenLevel(true);
                    }
                }
                else {
                    // get from "saved chosen level"
                    SetChosenLevel(false, AccountManager.instance.ChosenLevelId);
                }
            }
            else {
                // Even with no levels, the code goes on to load chapters using whatever
                // ChosenLevelId already holds.
                Debug.LogError("no levels available");
            }

            // The level order stored in ChosenLevelKey becomes the level name as text; for
            // example, order 3 gives "3". A ChosenLevelId of 0 leaves the stored levelId
            // unchanged.
            SetCurrentLevelInfo(AccountManager.instance.ChosenLevelId, AccountManager.instance.ChosenLevelKey.ToString());

            // load the chapters 
            GetChapterList(currentLevelInfo.levelId, currentLevelInfo.levelName, true, onFinished);
        };

        Action<AccountManager.ErrorType> onFailed = (AccountManager.ErrorType errorType) => {
            
            
            // An error type of None takes no action in this handler.
            if(errorType != AccountManager.ErrorType.None) {
                    
                // Network and request errors hide the loading screen and show the existing chapters
                // again without rebuilding them, so onFinished is not called.
                if(errorType == AccountManager.ErrorType.NoInternet 
                    || errorType == AccountManager.ErrorType.RequestFailed
                    || errorType == AccountManager.ErrorType.ResponsedWithError ) 
                {
                    chapterParent.gameObject.SetActive(true);
                    GeneralLoadingScreen.instance.HideLoadingScreen();
                }
                else if(AccountManager.Instance.GetLevelManager_LC().ApplyCachedStatus(AccountManager.Instance.LCSelectedProgramType)) {
                    print("Applied cached status.");
                    onSuccess();
                }
                else {

                    // With no cache, the popup is given a restart action, which returns to the
                    // VerifyAppData scene, and a retry action, which calls GetLevelList again with
                    // the same onFinished.
                    Action onRestart = () => {
                        GameUtil.Instance.LoadScene(SceneMapping.Scene.VerifyAppData);
                    };

                    GameManager.PopupGeneralNetworkErrorPanel
                    (
                        true,
                        true,
                        "",
                        onRestart,
                        ()=> {
                            GetLevelList(onFinished);
                        }
                    );
                }
            }
        };

        if(AccountManager.Instance.GetHasToken()) {
            AccountManager.Instance.UpdateUserProgress(onSuccess, onFailed);
        }
        else {
            onSuccess();
        }

    }



    //get chapterList
    public void GetChapterList(int chosenLevelId, string chosenLevelNumber, bool isTryMatchStageId, Action onFinished = null)
    {
        // set levelIdAndNumber
        SetCurrentLevelInfo(chosenLevelId, chosenLevelNumber);

        // The list may be null. In that case CreateChapters builds no panels and pages to index 0.
        List<LCStageDetails> stageDetailsList = AccountManager.Instance.GetLevelManager_LC().GetStageDetailsList(chosenLevelId);


        //create chapters
        StartCoroutine(CreateChapters(stageDetailsList, isTryMatchStageId, onFinished));
        // The level selection overlay is hidden at once, while the coroutine is still building the
        // chapters.
        uiManager.levelSelectionOverlay.SetActive(false);
    }
    





    //this is for the chapter
    IEnumerator CreateChapters(List<LCStageDetails> stageDetailsList, bool isTryMatchStageId, Action onFinished = null) {
        //disable the whole hierarchy when making new chapters
        //deactivate chapter parent
        chapterParent.gameObject.SetActive(false);

        // Destroy takes effect at the end of the frame, so the old panels are still children while
        // the new ones are added below.
        foreach(Transform c in chapterParent) {
            Destroy(c.gameObject);
        }

        //If ChosenChapterId is -1, set isTryMatchStageId to false and open from the beginning of the chapter
        if (AccountManager.Instance.ChosenChapterId == -1)
        {
            // A chapter id of -1 means no chapter was saved, so matching is skipped and paging
            // starts at the first chapter.
            isTryMatchStageId = false;
        }

        int initIndex = -1;
        if(stageDetailsList != null) {
            print("Count of StageDetailsList :: " + stageDetailsList.Count);
            int index = 0;
            foreach(var stageDetails in stageDetailsList) {
                GameObject instance = Instantiate(chapterPanelPrefab, chapterParent, false);
                instance.transform.localScale = Vector3.one;

                // missionPanelPrefabDrawer needs at least two entries, because indexes 0 and 1 are
                // passed to every panel.
                instance.GetComponent<ChapterPanel>().SetChapterDetails(stageDetails, missionPanelPrefabDrawer[0], missionPanelPrefabDrawer[1]);

                //for initial placement
                if(isTryMatchStageId && AccountManager.Instance.ChosenChapterId == stageDetails.id) {
                    initIndex = index;
                }
                index++;
            }
        }

        // The loading screen stays up for this wait. OnDisable can end the coroutine here.
        yield return new WaitForSeconds(0.5f);

        GeneralLoadingScreen.instance.HideLoadingScreen();
        uiManager.SetChapterPanelComponentsActive(true);

        //init the chapter paging
        if(isTryMatchStageId && initIndex != -1) {
            chapterPanelPaging.InitPanels(initIndex);
        }
        else {
            chapterPanelPaging.InitPanels(0);
            AccountManager.Instance.ChosenChapterId = -1;
        }

        // Called only after paging has been set up, so callers can rely on the panels existing.
        if(onFinished != null) {
            onFinished();
        }
    }

    /// <summary>
    /// Turns a candidate level id into an order. When isFirstLevel is true, or the lookup returns
    /// -1, order 1 is used and its id is looked up. For example, id 17 with order 4 stores
    /// ChosenLevelId 17 and ChosenLevelKey 4.
    /// </summary>
    void SetChosenLevel(bool isFirstLevel, int tryChosenLevelId = -1) {
        int lkChosenLevelOrder = -1;

        //if it is not the first level, look up the order of "chosenLevelId"
        if(!isFirstLevel) {
            int order = AccountManager.Instance.GetLevelManager_LC().CheckProgramTypeAndGetLevelOrderById(AccountManager.Instance.LCSelectedProgramType, tryChosenLevelId);

            if(order != -1) {
                lkChosenLevelOrder = order;
            }
        }

        //if it is first level or "chosenLevelId" doesn't exist on AccountManager
        if(lkChosenLevelOrder == -1) {
            //set the level id to first level
            lkChosenLevelOrder = 1;
            AccountManager.instance.ChosenLevelId = AccountManager.Instance.GetLevelManager_LC().GetLevelIdByOrder(AccountManager.Instance.LCSelectedProgramType, lkChosenLevelOrder);
            AccountManager.instance.ChosenLevelKey = lkChosenLevelOrder;
        }
        //if "chosenLevelId" exist on AccountManager
        else {
            AccountManager.instance.ChosenLevelId = tryChosenLevelId;
            AccountManager.instance.ChosenLevelKey = lkChosenLevelOrder;
        }

        print("AccountManager.instance.ChosenLevelId = " + AccountManager.instance.ChosenLevelId);
        print("AccountManager.instance.ChosenLevelKey = " + AccountManager.instance.ChosenLevelKey);
    }

    //pass on multiple parameter if possible
    //so that it is easier to drop into lms if needed
    public void SetCurrentLevelInfo(int levelId = 0, string levelName = null, int stageId = 0, string stageName = null, int questionId = 0, string questionName = null){
        // Zero ids and null names mean "leave unchanged", so this method can never set an id back
        // to 0 or a name back to null. For example, OnFocusChapterChanged passes only stage
        // values, and the level and question values stay as they were.
        if(currentLevelInfo == null) {
            currentLevelInfo = new LearningCenterLevelManager.CurrentLevelInfo();
        }

        if(levelId != 0) {
            currentLevelInfo.levelId = levelId;
        }

        if(levelName != null) {
            currentLevelInfo.levelName = levelName;
        }

        if(stageId != 0) {
            currentLevelInfo.stageId = stageId;
        }

        if(stageName != null) {
            currentLevelInfo.stageName = stageName;
        }

        if(questionId != 0) {
            currentLevelInfo.questionId = questionId;
        }

        if(questionName != null) {
            currentLevelInfo.questionName = questionName;
        }
    }

    //this is for the level
    void SetLevelDetails(List<LCLevelDetails> levelDetailsList) {
        // Orders start at 1 and follow the list. With three levels, orders 1, 2 and 3 are given,
        // and only order 3 gets existNextLevel false.
        int levelOrder = 1;
        
        foreach(Transform child in levelSelectParent) {
            Destroy(child.gameObject);
        }

        foreach(var levelDetails in levelDetailsList) {
            GameObject instance = Instantiate(levelSelectPrefab, levelSelectParent, false);
            instance.transform.localScale = Vector3.one;

            bool existNextLevel = true;
            if(levelOrder == levelDetailsList.Count) {
                existNextLevel = false;
            }

            instance.GetComponent<LevelSelect>().SetLevelDetail(levelOrder, existNextLevel, levelDetails);

            // Records the detail and order of the level matching the saved chosen id.
            if(AccountManager.instance.ChosenLevelId == levelDetails.id) {
                SetCurrentLevelDetails(levelOrder, levelDetails);
            } 

            levelOrder++;
        }
    }

    void SetCurrentLevelDetails(int levelOrder, LCLevelDetails levelDetails) {
        currentLevelDetails = levelDetails;
        currentLevelOrder = levelOrder;
    }

    /// <summary>
    /// Uses only the first imagesAndText entry. Each text is taken in the current language first,
    /// with the root language as fallback, and the fallback is flagged to the panel.
    /// </summary>
    public void OpenDescriptionPanel(QuestionInStagePopupInfo stageInfo) {
        print("stage info ::" + stageInfo.imagesAndText.Count);
        //image & text list count is 0
        if(stageInfo.imagesAndText.Count == 0 ) {
            //objective isCurrentLanguage
            string currLangText = stageInfo.objective.GetCurrentLangValue();
            if(!string.IsNullOrEmpty(currLangText)) {
                // The second argument says whether the root-language fallback was used.
                SetNoImageTextDescriptionPanel(currLangText, false);
            } else {
                //objective isRootLanguage
                SetNoImageTextDescriptionPanel(stageInfo.objective.GetValue(GameSetting.GetRootLanguage()),true);
            }
        }
        //image & text list count is over 0
        //not use object list, use just 0 index
        else if(stageInfo.imagesAndText.Count > 0) {
            //imageAndText is blank
            if(string.IsNullOrEmpty(stageInfo.imagesAndText[0].image.GetCurrentLangValue()) 
            && string.IsNullOrEmpty(stageInfo.imagesAndText[0].text.GetCurrentLangValue())) {
                
                //objective isCurrentLanguage
                string objectiveCurrLangText = stageInfo.objective.GetCurrentLangValue();
                if(!string.IsNullOrEmpty(objectiveCurrLangText)) {
                    SetNoImageTextDescriptionPanel(objectiveCurrLangText, false);
                } else {
                    //objective isRootLanguage
                    SetNoImageTextDescriptionPanel(stageInfo.objective.GetValue(GameSetting.GetRootLanguage()),true);
                }
                
                // Returns early so that a blank first entry is treated the same as an empty list.
                return;
            }

            //componenet
            StageDescriptionPanel descriptionPanel = null;

            print("stageInfo.imagesAndText [0].image :: " + stageInfo.imagesAndText[0].image.GetCurrentLangValue());
            print("stageInfo.imagesAndText [0].text :: " + stageInfo.imagesAndText[0].text.GetCurrentLangValue());

            if(string.IsNullOrEmpty(stageInfo.imagesAndText[0].image.GetCurrentLangValue())
                && !string.IsNullOrEmpty(stageInfo.imagesAndText[0].text.GetCurrentLangValue())) {
                
                descriptionPanel = stageDescriptionPanel.GetComponentInChildren<StageDescriptionPanel>(true);
                stageDescriptionPanel.SetActive(true);
            } else {
                descriptionPanel = stageDescriptionPanel.GetComponentInChildren<StageDescriptionPanel>(true);
                stageDescriptionPanel.SetActive(true);
            }

            //objective set
            //objective isCurrentLanguage
            string currentLanguageObjectiveText = stageInfo.objective.GetCurrentLangValue();
            if(!string.IsNullOrEmpty(currentLanguageObjectiveText)) {
                descriptionPanel.SetObjectiveText(currentLanguageObjectiveText);
            } else {
                //objective isRootLanguage
                descriptionPanel.SetObjectiveText(stageInfo.objective.GetValue(GameSetting.GetRootLanguage()));
            }

            //imageAndText set
            //image isCurrentLanguage
            string currentLanguageText = stageInfo.imagesAndText[0].text.GetCurrentLangValue();
            // Only null is checked here. An empty current-language text still takes this branch,
            // using the current-language text and image with the flag false.
            if(currentLanguageText != null) {
                descriptionPanel.SetImageText(
                    stageInfo.imagesAndText[0].text.GetCurrentLangValue(), 
                    stageInfo.imagesAndText[0].image.GetCurrentLangValue(),
                    false
                );
            //image isRootLanguage
            } else {
                descriptionPanel.SetImageText(
                    stageInfo.imagesAndText[0].text.GetValue(GameSetting.GetRootLanguage()), 
                    stageInfo.imagesAndText[0].image.GetValue(GameSetting.GetRootLanguage()),
                    true
                );
            }
        }
        
        
    }

    /// <summary>
    /// Shows the panel with just an objective. It passes empty text and a fixed general image path,
    /// along with the root-language flag.
    /// </summary>
    void SetNoImageTextDescriptionPanel(string objective, bool isRootLanguage = false) {
            print("no image and text ");
            // Passing true to GetComponentInChildren also searches inactive objects, so the
            // component is found even before the panel is activated.
            StageDescriptionPanel descriptionPanel = stageDescriptionPanel.GetComponentInChildren<StageDescriptionPanel>(true);
            stageDescriptionPanel.SetActive(true);

            //objective set 
           descriptionPanel.SetObjectiveText(objective);
           descriptionPanel.SetImageText("", "/images/General_1.png", isRootLanguage);
    }

    /// <summary>
    /// Shows the loading screen and sets single-player, non-developer, learning-kit mode with the
    /// mission hand hidden. It then loads the single-mode game scene. The chosen question was
    /// placed in AccountManager earlier by OnSelectQuestionPanelBtnClicked.
    /// </summary>
    public void OnStageDescriptionGoToGameBtnClick() {
        GeneralLoadingScreen.instance.ShowLoadingScreen();
        GameDataCtx.isDeveloperMode = false;
        GameDataCtx.isSinglePlayer = true;
        GameDataCtx.isShowMissionHand = false;
        GameDataCtx.isOpenQuestionFromLearningKit = true;
        GameManager.LoadGameScene(GameDataCtx.InGameGameMode.Single);
        
    }

    public void OnStageDescriptionCloseBtnClick() {
        stageDescriptionPanel.SetActive(false);
    }

    /// <summary>
    /// Records the clicked question in currentLevelInfo. For unlocked questions, it copies the
    /// level, chapter and question details into AccountManager and then opens the description panel
    /// for single-player questions.
    /// </summary>
    private void OnSelectQuestionPanelBtnClicked(SelectQuestionPanelBase.SelectQuestionPanelInfo selectQuestionPanelInfo, QuestionInStagePopupInfo questionStageInfo) {
        //question id and order string
        SetCurrentLevelInfo(0, null, 0, null, selectQuestionPanelInfo.questionId, selectQuestionPanelInfo.questionOrderString);
        //selected is unlocked
        if(selectQuestionPanelInfo.isUnlocked) {

            //set account manager info for in game
            AccountManager.Instance.ChosenLevelName = currentLevelInfo.levelName;
            // stageName comes from the chapter most recently focused through
            // OnFocusChapterChanged.
            AccountManager.Instance.ChosenChapterName = currentLevelInfo.stageName;
            //It is used to send analytics as question name. [stage name] in SendGamePlayLog function of MicroBehaviourManager class
            AccountManager.Instance.ChosenStageName = selectQuestionPanelInfo.questionOrderString;

            //It is used as an ID when requesting questions to the server
            AccountManager.Instance.ChosenStageId = selectQuestionPanelInfo.questionId;
            //It is used to send analytics as question name. [chapternumber]
            AccountManager.Instance.ChosenChapterId = currentLevelInfo.stageId;
            
            // questionOrderString must parse as an integer. Otherwise Int32.Parse throws,
            // PlayerNumber and RoomId stay unset and no panel opens.
            AccountManager.Instance.ChosenStageNum = Int32.Parse(selectQuestionPanelInfo.questionOrderString);
            
            AccountManager.Instance.PlayerNumber = 0;
            // This is the literal text "null", not a null reference.
            AccountManager.Instance.RoomId = "null";
        }

        //selected is collaborationQuestion
        if(selectQuestionPanelInfo.isCollaborationQuestion) {
            // Collaboration questions only log a message, whether locked or unlocked.
            print("!!!! CollaborationPanel not implemented yet");
        }
        //selected is singleplayerQuestion
        else {
            //selected is unlocked singlePlayerQuestion
            //open description panel if possible
            if(selectQuestionPanelInfo.isUnlocked) {
                OpenDescriptionPanel(questionStageInfo);
            } 
            //selected is locked singlePlayerQuestion
            else {
               // A locked single-player question only logs a warning and opens nothing.
               Debug.LogWarning("Question is locked. Should not be able to go to this flow");
            }
        }
    }

    /// <summary>
    /// Stores the focused chapter's id and name. A select-stage log is sent only once a nonzero
    /// level id has been recorded.
    /// </summary>
    private void OnFocusChapterChanged(LCStageDetails stageDetails, bool isManuallyClicked) {
        SetCurrentLevelInfo(0, null, stageDetails.id, stageDetails.name);
        
        //send current chapter id
        if(currentLevelInfo.levelId != 0) {
            MicroBehaviourManager.instance.AddSelectStageLog(
                isManuallyClicked, 
                currentLevelInfo.levelId, currentLevelInfo.levelName, 
                currentLevelInfo.stageId, currentLevelInfo.stageName
            );
        }
    }
}
