/*
 * Sets up the lesson selection screen. Awake publishes the instance statically, and Start calls
 * Init. Init decides whether to show the loading screen, then either fetches lesson and chapter
 * data from TextbookDownloadManager or reuses the copy cached in GameDataCtx. The callback caches
 * the data and builds, for each lesson, a button and a chapter scroll sharing the lesson id. It
 * locks every lesson except id 68 and selects that one. On a network error a popup offers quit, or
 * retry, which re-runs Init.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
public class TextbookCanvasController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if several instances exist, the last to wake wins.
    /// </summary>
    public static TextbookCanvasController Instance;
    public GeneralLoadingScreen loadingScreen;
    [Header("SelectBook")]
    public Transform bookCoversHolder;
    public GameObject bookCoverPrefab;

    public Dictionary<string, TextbookInfo> textbookCoverDict = new Dictionary<string, TextbookInfo>();

    public GameObject lessonScrollRectPrefab;
    public Transform lessonScrollParent;

    public GameObject lessonButtonPrefab;
    public Transform lessonButtonParent;

    List<LessonButtonController> lessonButtonControllers = new List<LessonButtonController>();
    List<SelectChapterScrollManager> chaptersScrollManagerList = new List<SelectChapterScrollManager>();

    [Header("Textbook")]
    public TextbookEditModeController editModeController;

    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        Init();
    }


    public void InitAndOpenBook(bool isBackFromGame, bool isOpenNewBook)
    {
        editModeController.InitAndOpenBook(isBackFromGame, isOpenNewBook);
    }

    void Init()
    {
        Action<TextbookDownloadManager.LevelAndChapterListJson> callback = (levelAndChapter) =>
        {
            // Only this id is unlocked and it is selected first; if no lesson has it, every lesson
            // is locked and every scroll hidden.
            int defaultLessonId = 68;
            List<int> defaultLessonIdList = new List<int>() { defaultLessonId };
            // Cached so a later Init can skip the request when isILNeedToCallApi is false.
            GameDataCtx.ILLevelAndChapter = levelAndChapter;
            for (var i = 0; i < GameDataCtx.ILLevelAndChapter.lessonLists.Count; i++)
            {
                GameObject lessonButtonPrefabInstance = Instantiate(lessonButtonPrefab, lessonButtonParent);
                LessonButtonController lessonBtn = lessonButtonPrefabInstance.GetComponent<LessonButtonController>();
                bool isLocked = !defaultLessonIdList.Contains(GameDataCtx.ILLevelAndChapter.lessonLists[i].id);
                lessonBtn.Init(GameDataCtx.ILLevelAndChapter.lessonLists[i], isLocked, this);
                lessonButtonControllers.Add(lessonBtn);

                GameObject lessonPrefabInstance = Instantiate(lessonScrollRectPrefab, lessonScrollParent);
                SelectChapterScrollManager selectChapterScrollRect = lessonPrefabInstance.GetComponent<SelectChapterScrollManager>();
                // The scroll gets the same lesson entry as the button, so ShowDesireScrollRect can
                // pair them by id.
                selectChapterScrollRect.Init(this, GameDataCtx.ILLevelAndChapter.lessonLists[i]);
                chaptersScrollManagerList.Add(selectChapterScrollRect);
            }
            ShowDesireScrollRect(defaultLessonId);

            // The loading screen is left on only for a book reopened on the return from a game,
            // whose opening hides it.
            if (GameDataCtx.isILNeedToCallApi || GameDataCtx.ILLevelAndChapter == null
                || GameDataCtx.InteractiveLessonReadingBook == null || !GameDataCtx.InteractiveLessonReadingBook.isBackFromGame)
            {
                loadingScreen.gameObject.SetActive(false);
            }
        };

        Action<AccountManager.ErrorType> errorCallback = (AccountManager.ErrorType errorType) =>
        {
            GameManager.PopupGeneralNetworkErrorPanel(false, true, "SERVER_CONNECTION_FAILED", InteractiveLessonsManager.Instance.OnQuitBtnClick, () => {
            
                // Retry re-runs the whole Init, including the loading-screen choice and the fetch.
                Init();
             });
        };

        if (GameDataCtx.InteractiveLessonReadingBook != null)
        {
            // Coming back from a game reopens the saved book at once and shows the mission panel
            // without turning on the loading screen.
            if (GameDataCtx.InteractiveLessonReadingBook.isBackFromGame)
            {
                ChapterInfo.OpenBook(GameDataCtx.InteractiveLessonReadingBook.uuid);
                editModeController.ShowHideMissionPanel(true);
            }
            else
            {
                loadingScreen.gameObject.SetActive(true);
            }
        }
        else
        {
            loadingScreen.gameObject.SetActive(true);
        }


        // Fetches when flagged or nothing is cached; otherwise the callback runs immediately with
        // the cached data, so the buttons exist by the end of Start.
        if (GameDataCtx.isILNeedToCallApi || GameDataCtx.ILLevelAndChapter == null)
            TextbookDownloadManager.Instance.GetLevelAndChapterJson(callback, errorCallback);
        else
            callback(GameDataCtx.ILLevelAndChapter);
    }

    /// <summary>
    /// Shows only scrolls whose lesson id matches and highlights only matching buttons. An unknown
    /// id hides every scroll and unhighlights every button.
    /// </summary>
    public void ShowDesireScrollRect(int lessonId)
    {

        foreach (var chapterScrollManager in chaptersScrollManagerList)
        {
            chapterScrollManager.chapterScrollRect.gameObject.SetActive(chapterScrollManager.GetLessonId() == lessonId);
        }

        foreach (var lessonButton in lessonButtonControllers)
        {
            lessonButton.ToggleSelectedColor(lessonButton.GetLessonId() == lessonId);
        }
    }
}
