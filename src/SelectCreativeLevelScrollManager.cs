/*
 * Fills a scrolling list of creative-space levels from the server, showing either the latest or
 * the popular ones. Init stores the level manager and the content type, then loads the first
 * content. A fetch sets isDownloading, asks AccountManager for data, and on success rebuilds or
 * extends the list in a coroutine; the flag is cleared a frame later. Pulling the scroll past its
 * top reloads the content. Reaching its bottom fetches the next page, for latest missions only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dallatix.Core;
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectCreativeLevelScrollManager : MonoBehaviour
{
    public enum ContentType
    {
        LatestMission,
        PopularMission,
    }
    
    public SelectCreativeLevelScrollUIManager uIManager;
    [SerializeField][Space(10)]
    public GameObject selectLevelBtnPrefab;
    public Transform selectLevelParent;
    [SerializeField]
    public float refreshScrollYPos = 1.005f;
    [SerializeField]
    public float loadNextScrollYPos = 0.001f;

    private ClassroomSelectLevelManager classroomSelectLevelManager;
    private List<SelectCreativeLevelInfo> selectCreativeLevelInfoList = new List<SelectCreativeLevelInfo>();
    private ContentType contentType;
    private CreativeLevelContent currentLevelContent;
    /// <summary>
    /// Blocks overlapping requests. After a failure it stays set, and only the retry action clears
    /// it before the request is made again.
    /// </summary>
    private bool isDownloading;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Page of levels returned through AccountManager's success callback; nextPageUrl drives
    /// loading of further pages.
    /// </summary>
    [Serializable]
    public class CreativeLevelContent{
        public int totalPageNum;
        public int perPageNum;
        public int currentPage;
        public int lastPage;
        public int currPageStart;
        public int currPageEnd;
        public string previousPageUrl;
        public string nextPageUrl;
        public List<CSQuestionDetails> levelDatas;
    }
    
    public void Init(ClassroomSelectLevelManager classroomSelectLevelManager, ContentType type)
    {
        this.classroomSelectLevelManager = classroomSelectLevelManager;
        contentType = type;
        // The first load runs without the loading screen.
        GetNewContentByContentType(contentType, false);
    }

    /// <summary>
    /// needToDestroy clears the existing buttons before adding new ones; pageUrl empty requests the
    /// first page.
    /// </summary>
    public void GetCreativeSpaceQuestionList(bool needToDestroy, string pageUrl = "", bool isShowLoadingScreen = true)
    {
        if (isDownloading)
        {
            print("return");
            return;
        }

        // The retry clears the guard and repeats the request with the same arguments.
        var onPopUpRetryBtnClick = new Action(() =>
        {
            isDownloading = false;
            GetCreativeSpaceQuestionList(needToDestroy, pageUrl, isShowLoadingScreen);
        });

        
        var onGetScrollSucceed = new Action<CreativeLevelContent>((content) =>
        {
            currentLevelContent = content;
            // Stores the page first, because the coroutine and the next-page check both read
            // currentLevelContent.
            StartCoroutine(DestroyAndAddContentCoroutine(needToDestroy, currentLevelContent));
        });

        var onGetScrollFail = new Action<AccountManager.ErrorType>((errorType) =>
        {
            Singleton<GameUtil>.Instance.HideLoadingCanvas();
            GameManager.PopupGeneralNetworkErrorPanel(false, true, "SERVER_CONNECTION_FAILED", null,()=> { onPopUpRetryBtnClick(); });
            
        });

        isDownloading = true;
        
        if (isShowLoadingScreen) Singleton<GameUtil>.Instance.ShowLoadingCanvas();
        
        Singleton<AccountManager>.Instance.GetCreativeSpaceQuestionList(onGetScrollSucceed, onGetScrollFail, pageUrl);
        
    }

    /// <summary>
    /// Fetches the popular list; it always replaces the existing buttons and has no page URL.
    /// </summary>
    private void GetCreativeSpacePopularQuestionList(bool isShowLoadingScreen = true)
    {
        if (isDownloading)
        {
            print("return");
            return;
        }
        
        var onPopUpRetryBtnClick = new Action(() =>
        {
            isDownloading = false;
            GetCreativeSpacePopularQuestionList(isShowLoadingScreen);
        });
        
        
        var onGetScrollSucceed = new Action<CreativeLevelContent>((content) =>
        {
            currentLevelContent = content;
            StartCoroutine(DestroyAndAddContentCoroutine(true, currentLevelContent));
        });
        
        var onGetScrollFail = new Action<AccountManager.ErrorType>((errortype) =>
        {
            Singleton<GameUtil>.Instance.HideLoadingCanvas();
            GameManager.PopupGeneralNetworkErrorPanel(false, true, "SERVER_CONNECTION_FAILED", null,()=> { onPopUpRetryBtnClick(); });
        });
        
        isDownloading = true;
        
        if (isShowLoadingScreen) Singleton<GameUtil>.Instance.ShowLoadingCanvas();
        
        Singleton<AccountManager>.Instance.GetCreativeSpacePopularQuestionList(onGetScrollSucceed, onGetScrollFail);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so waiting a frame means the old buttons are
    /// gone before new ones are added under selectLevelParent.
    /// </summary>
    private IEnumerator DestroyAndAddContentCoroutine(bool needToDestroy, CreativeLevelContent newContent)
    {
        if (needToDestroy)
        {
            //清空原物件
            foreach (var selectLevel in selectCreativeLevelInfoList)
            {
                Destroy(selectLevel.gameObject);
            }
            selectCreativeLevelInfoList.Clear();
        }
        
        yield return null;

        //加入
        for (int i = 0; i < newContent.levelDatas.Count; i++)
        {
            var selectLevel = Instantiate(selectLevelBtnPrefab, selectLevelParent).GetComponent<SelectCreativeLevelInfo>();
            // Each button gets its position within this page as its index, so numbering restarts
            // at 0 for every appended page.
            selectLevel.Init(currentLevelContent.levelDatas[i], classroomSelectLevelManager, this, contentType, i);
            selectCreativeLevelInfoList.Add(selectLevel);
            selectLevel.gameObject.SetActive(true);
        }

        // Runs another coroutine that waits one more frame before clearing isDownloading, so the
        // scroll events caused by the new buttons do not start a new fetch.
        StartCoroutine(ResetIsDownload());

    }

    private IEnumerator ResetIsDownload()
    {
        yield return null;
        isDownloading = false;
        Singleton<GameUtil>.Instance.HideLoadingCanvas();
        classroomSelectLevelManager.uIManager.SetGeneralLoadingScreen(false);
    }

    private void GetNeighborCreativeSpaceQuestionList(string pageUrl = "")
    {
        // Treats a missing URL, or the literal text "null", as the end of the list.
        if (string.IsNullOrEmpty(pageUrl) || pageUrl == "null") 
        {
            print("No more neighbor page");
            return;
        }

        print("getNeighbor");
        
        // Appends the page instead of replacing the list.
        GetCreativeSpaceQuestionList(false, pageUrl);

    }

    void RefreshQuestionList()
    {
        // Returns before the sound plays, so an overscroll during a download does nothing.
        if (isDownloading) return;
        print("refresh");
        GetNewContentByContentType(contentType);
        
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    private void GetNewContentByContentType(ContentType contentType, bool isShowLoadingScreen = true)
    {
        switch (contentType)
        {
            case ContentType.LatestMission:
                GetCreativeSpaceQuestionList(true, "", isShowLoadingScreen);
                break;
            case ContentType.PopularMission:
                GetCreativeSpacePopularQuestionList(isShowLoadingScreen);
                break;
        }
    }
    

    /// <summary>
    /// Checks only when a drag ends, so a refresh needs the user to release while past the top.
    /// </summary>
    public void OnScrollRectEndDrag(BaseEventData data)
    {
        if (uIManager.quesitonScrollRect.normalizedPosition.y > refreshScrollYPos)
        {
            RefreshQuestionList();
        }
    }

    public ContentType GetContentType()
    {
        return contentType;
    }

    public void OnQuestionListScrollRectValueChanged(Vector2 pos)
    {
        // The empty check keeps an empty list, whose position reads as the bottom, from asking for
        // a next page.
        if (selectLevelParent.childCount == 0) return;
        // Popular missions have no page URLs, so only latest missions load more at the bottom.
        if (pos.y <= loadNextScrollYPos && contentType == ContentType.LatestMission)
        {
            GetNeighborCreativeSpaceQuestionList(currentLevelContent.nextPageUrl);
        }
    }
}
