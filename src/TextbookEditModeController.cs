/*
 * Runs a paged textbook viewer: it downloads page images, thumbnails and a mission list, then
 * shows a horizontally scrolling book that keeps only the focused page and its direct neighbours
 * as live objects. InitAndOpenBook clears old objects and starts PrepareToOpenBookCoroutine, which
 * waits on each download chain in turn (thumbnails, then all page images for a new book, then
 * missions). It then calls OpenBook, which builds the visible page set and fades in the layout.
 * Every page change, whether by button, drag end or thumbnail jump, goes through
 * BehaviourAfterChangePage, which moves focusPage, the thumbnail highlight and the page controller
 * together. Update eases the content toward focusPage and hides the layout after a period of no
 * input.
 */
using Dallatix.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;


public class TextbookEditModeController : MonoBehaviour
{
    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    public float bookViewDragScaler = 1.0f;
    /// <summary>
    /// Added to the reference width to give the horizontal stride between page origins, e.g. 1920 +
    /// 50 = 1970 units per page.
    /// </summary>
    public float bookPageGapSpace = 50f;
    /// <summary>
    /// snapSpeed is interpolated between this value and bookViewSnapSpeedEnd by how close the
    /// content is to its target page.
    /// </summary>
    public float bookViewSnapSpeedStart = 5f;
    public float bookViewSnapSpeedEnd = 7f;
    /// <summary>
    /// When the content is within this many units of the target x, LerpToPage jumps straight to it
    /// instead of easing forever.
    /// </summary>
    public float bookViewForceSnapThreshold = 1f;

    public GameObject textBookPanel;
    public GameObject backgroundOverlay;
    public UnityEngine.UI.CanvasScaler textBookCanvasScaler;

    //Textbook
    [Header("Textbook")]
    public ScrollRect bookViewScrollRect;
    /// <summary>
    /// Set true by OpenBook and false by CloseBook.
    /// </summary>
    public bool isBookOpenned;
    public UnityEngine.UI.Text downLoadProgressTxt;

    //Bookview
    [Header("BookView")]
    public Transform bookViewScrollContent;
    public RectTransform bookViewScrollContentRect;
    public GameObject bookPagePrefab;
    public RectTransform bookViewCenter;
    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    private Vector3 bookViewPosToLerp;
    public float snapSpeed;
    bool isBookViewDragging;
    /// <summary>
    /// 1-based page index of the page now in view. BehaviourAfterChangePage must be used to change
    /// it so the highlight and controller stay in step.
    /// </summary>
    private int focusPage;

    //Thumbnail 
    [Header("Thumbnail")]
    public GameObject thumbnailPanel;
    public Transform thumbnailContent;
    public GameObject thumbnailPrefab;
    /// <summary>
    /// Keyed by 1-based page number, filled by CreateAllThumbnailEmpty. SetPageController and the
    /// highlight methods index it directly, so a missing page throws.
    /// </summary>
    private Dictionary<int, TextbookThumbnail> pageThumbnailDict = new Dictionary<int, TextbookThumbnail>();

    //PageController
    [Header("Page Controller")]
    public UnityEngine.UI.Button prevBtn;
    public UnityEngine.UI.Image prevArrowImg;
    /// <summary>
    /// Mirrors prevBtn.interactable so the click handlers can decide without reading the button.
    /// </summary>
    bool isPrevBtnInteractable;
    public UnityEngine.UI.Button nextBtn;
    public UnityEngine.UI.Image nextArrowImg;
    bool isNextBtnInteractable;
    /// <summary>
    /// Index 0 colours an enabled arrow, index 1 a disabled one.
    /// </summary>
    public Color[] arrowColors = new Color[2];
    [Space(10)]
    public UnityEngine.UI.RawImage pageControllerThumbnail;
    public UnityEngine.UI.Text pageControllerSlideNumTxt;
    public UnityEngine.UI.AspectRatioFitter pageControllerThumbnailAspectFitter;
    string slideString;


    // Mission List
    [Header("MissionQuestion")]
    public GameObject missionListPanel;
    public Transform missionParent;
    public GameObject missionPrefab;
    List<MissionButtonController> missionButtonControllers = new List<MissionButtonController>();
    public StageDescriptionPanel stageDescriptionPanel;
    /// <summary>
    /// Remembered by PrepareToPlayQuestion so the start button of the description panel knows which
    /// question to load.
    /// </summary>
    private CRMaterialQuestionDetails toPlayQuestionDetails;




    //UILayout
    [Header("UILayoutControl")]
    public GameObject rightTopBtns;
    public GameObject pageController;
    public float toggleLayoutAnimLength = 0.5f;
    public float uiLayoutAutoFadeOutTime = 3.0f;
    /// <summary>
    /// Seconds left before Update fades out the layout. Any user input resets it to
    /// uiLayoutAutoFadeOutTime.
    /// </summary>
    private float uiFadeOutTimer;
    /// <summary>
    /// Non-null while a fade animation runs. Update only starts an auto fade-out while this is
    /// null, and FadeInOutCoroutine clears it when done.
    /// </summary>
    private Coroutine uiFadeCoroutineHdle;





    #region Open and Close Book  
    void Start()
    {
        thumbnailPanel.SetActive(false);
    }

    void Update()
    {
        // for some smooth usage
        if (!isBookViewDragging)
        {
            // While the user drags, the ScrollRect owns the position; otherwise the content eases
            // back to the focused page every frame.
            LerpToPage(focusPage, bookViewForceSnapThreshold);
        }


        // After the timer runs out, the layout fades out once. FadeInOutCoroutine deactivates
        // rightTopBtns, so the activeSelf check stops repeats, and an open thumbnail panel keeps
        // the layout on screen.
        if (uiFadeOutTimer > 0)
        {
            uiFadeOutTimer -= Time.deltaTime;
        }
        else
        {
            if (uiFadeCoroutineHdle == null)
            {
                if (rightTopBtns.activeSelf == true && !thumbnailPanel.activeSelf)
                {
                    FadeInOutLayout(false);
                }
            }
        }
    }

    public void InitAndOpenBook(bool isBackFromGame, bool isOpenNewBook)
    {
        // The panel is shown at once only when nothing has to be fetched again. Otherwise it stays
        // hidden until OpenBook shows it after the downloads.
        if (isBackFromGame || (!isOpenNewBook && !GameDataCtx.isILNeedToCallApi))
        {
            textBookPanel.gameObject.SetActive(true);
        }

        InitTextAndString();


        //Clear Book Assets and Resources
        // The thumbnails are cleared whenever PrepareToOpenBookCoroutine builds them again.
        if (isBackFromGame || isOpenNewBook || GameDataCtx.isILNeedToCallApi)
        {
            // Destroy old thumbnail objs 
            foreach (KeyValuePair<int, TextbookThumbnail> thumbnailController in pageThumbnailDict)
            {
                // Thumbnails are always rebuilt in these cases because PrepareToOpenBookCoroutine
                // uses the same condition to call DownloadAndCreateThumbnails.
                Destroy(thumbnailController.Value);
            }
            pageThumbnailDict.Clear();
            foreach (Transform thumbnail in thumbnailContent)
            {
                Destroy(thumbnail.gameObject);
            }
        }
        // Page objects are only torn down for a new book; PrepareToOpenBookCoroutine downloads
        // every page image only in that case too.
        if (isOpenNewBook)
        {
            //Destroy old  book page objs
            foreach (Transform pageView in bookViewScrollContent)
            {
                Destroy(pageView.gameObject);
            }
        }

        // destroy old mission objs
        foreach (MissionButtonController MissionButton in missionButtonControllers)
        {
            Destroy(MissionButton.gameObject);
        }
        missionButtonControllers.Clear();

        Resources.UnloadUnusedAssets();

        // Restores the page the reader last had in focus. CloseBook and LoadAndPlayQuestion write
        // it back.
        focusPage = GameDataCtx.InteractiveLessonReadingBook.currentFocusPage;
        // DownloadAllThumbnailImageRecursive walks pages through this shared field, so it must
        // start at 1 before each open.
        downloadThumbnailPage = 1;
        Action onAllFinished = () =>
        {
            OpenBook(isBackFromGame, isOpenNewBook);
        };
        StartCoroutine(PrepareToOpenBookCoroutine(isBackFromGame, isOpenNewBook, onAllFinished));



    }
    void OpenBook(bool isBackFromGame, bool isOpenNewBook)
    {
        // Shown here in every case, including the cases where InitAndOpenBook kept it hidden
        // during downloads.
        textBookPanel.gameObject.SetActive(true);
        isBookOpenned = true;
        if (isBackFromGame || isOpenNewBook || GameDataCtx.isILNeedToCallApi)
        {
            // Builds the focused page with its neighbours and places the content on it directly.
            // When none of these flags is set, the page objects from the last open are reused.
            ShowAndLoadPageSet(focusPage);
            //first Show and Load two neigbor page
        }

        TextbookCanvasController.Instance.loadingScreen.gameObject.SetActive(false);
        GameDataCtx.InteractiveLessonReadingBook.isBackFromGame = false;
        // Cleared only after the condition above has been read, since it is one of the triggers
        // for rebuilding.
        GameDataCtx.isILNeedToCallApi = false;

        FadeInOutLayout(true);
    }

    void InitTextAndString()
    {
        slideString = Singleton<LanguageManager>.Instance.GetWord("IL_SLIDE");
    }

    IEnumerator PrepareToOpenBookCoroutine(bool isBackFromGame, bool isOpenNewBook, Action onFinished)
    {
        // Destroy takes effect at the end of the frame, so waiting one frame lets the old
        // thumbnails leave thumbnailContent. DownloadEachThumbnailImage indexes children with
        // GetChild(page - 1) and would otherwise hit the old objects.
        yield return null;
        // Thumbnails must finish before SetPageController at the end, because it reads the focused
        // thumbnail's texture.
        if (isBackFromGame || isOpenNewBook || GameDataCtx.isILNeedToCallApi)
        {
            bool isThumbnailInitFinished = false;
            Action onThumbailInitFinished = () =>
            {
                isThumbnailInitFinished = true;
            };
            DownloadAndCreateThumbnails(focusPage, GameDataCtx.InteractiveLessonReadingBook.totalPageNum, onThumbailInitFinished);
            while (!isThumbnailInitFinished)
            {
                yield return null;
            }
        }

        if (isOpenNewBook)
        {
            bool isBookPageInitFinished = false;
            Action onAllBookPageFinished = () =>
            {
                isBookPageInitFinished = true;
            };
            DownloadAllBookPage(onAllBookPageFinished);
            while (!isBookPageInitFinished)
            {
                yield return null;
            }

        }

        bool isMissionListInitFinished = false;
        Action onMissionListInitFinished = () =>
        {
            isMissionListInitFinished = true;
        };
        // On return from a game the list saved by DownloadAndInitMissionList is rebuilt without a
        // server call.
        if (isBackFromGame)
        {
            InitStoredMissionList(GameDataCtx.CRMaterialQuestionDetaiList, onMissionListInitFinished);
        }
        else
        {
            DownloadAndInitMissionList(GameDataCtx.InteractiveLessonReadingBook.uuid, onMissionListInitFinished);
        }
        while (!isMissionListInitFinished) { yield return null; }

        SetPageController(focusPage);

        if (onFinished != null)
        {
            onFinished();
        }
    }


    void CloseBook()
    {
        isBookOpenned = false;
        // Saves the position so the next InitAndOpenBook opens at the same page.
        GameDataCtx.InteractiveLessonReadingBook.currentFocusPage = focusPage;
        textBookPanel.gameObject.SetActive(false);

        // A fade in progress is stopped and both bars are hidden at once, so a late fade-in cannot
        // show them after the book closes.
        if (uiFadeCoroutineHdle != null)
        {
            StopCoroutine(uiFadeCoroutineHdle);
            uiFadeCoroutineHdle = null;
        }
        rightTopBtns.SetActive(false);
        pageController.SetActive(false);
    }

    void SetDownloadProgress()
    {

    }
    #endregion


    #region Live Book View 
    void DownloadAllBookPage(Action onFinished)
    {
        StartCoroutine(DownloadAllBookPageCoroutine(onFinished));
    }
    /// <summary>
    /// Fetches page images one at a time in page order, waiting for each callback before asking for
    /// the next. Any result type counts as done, so a failed page does not stop the chain. With a
    /// total of zero pages it reports finished at once.
    /// </summary>
    IEnumerator DownloadAllBookPageCoroutine(Action onAllFinished)
    {

        int page = 1;
        while (page <= GameDataCtx.InteractiveLessonReadingBook.totalPageNum)
        {
            bool isEachSuccess = false;
            Action<DownloadEnum.DownloadResultType> OnCompleteDL = (DownloadEnum.DownloadResultType resultType) =>
            {
                isEachSuccess = true;

            };
            // Receives a value only to satisfy the out parameter; this coroutine only waits for
            // the downloads.
            string downloadPath;
            TextbookDownloadManager.Instance.TryDownLoadAndGetPathBookDetail(GameDataCtx.InteractiveLessonReadingBook.uuid, page, TextbookDownloadManager.MaterialDetailPart.Image, OnCompleteDL, out downloadPath);

            while (!isEachSuccess)
            {
                yield return null;
            }
            page++;
        }
        if (onAllFinished != null)
        {
            onAllFinished();
        }
    }
    /// <summary>
    /// Eases the content's x toward the page origin, speeding up near the target. With a stride of
    /// 1970, a gap of 985 gives normDistFromCenter 0.5 and snapSpeed 6 (between 5 and 7); a gap of
    /// 0 gives 7. Each frame moves deltaTime * snapSpeed of the gap, about 0.1 at 60 fps, until the
    /// gap drops under forceSnapThreshold and x is set exactly.
    /// </summary>
    void LerpToPage(int page, float forceSnapThreshold = 0)
    {
        float newX;
        float curX = bookViewScrollContentRect.anchoredPosition.x;
        float nextX = GetXPosOfPage(page);
        float normDistFromCenter = Mathf.Abs(1 - Mathf.Abs(curX - nextX) / (textBookCanvasScaler.referenceResolution.x + bookPageGapSpace));
        snapSpeed = Mathf.Lerp(bookViewSnapSpeedStart, bookViewSnapSpeedEnd, normDistFromCenter);
        newX = Mathf.Abs(curX - nextX) <= forceSnapThreshold ? nextX : Mathf.Lerp(curX, nextX, Time.deltaTime * snapSpeed);
        Vector2 posToSnap = new Vector2(newX, bookViewScrollContentRect.anchoredPosition.y);
        bookViewScrollContentRect.anchoredPosition = posToSnap;

    }

    /// <summary>
    /// Pages sit at positive x = (page - 1) * stride, so the content is moved by the negative of
    /// that to bring the page to the origin, e.g. page 3 with a 1970 stride gives -3940.
    /// </summary>
    float GetXPosOfPage(int page)
    {
        return -((page - 1) * (textBookCanvasScaler.referenceResolution.x + bookPageGapSpace));
    }


    /// <summary>
    /// Creates one page object at its fixed slot and fills its image when the download callback
    /// fires. Out-of-range pages are ignored, which lets callers ask for page - 1 or page + 1
    /// without checks.
    /// </summary>
    void ShowAndLoadPage(string bookUuid, int orderNum, bool isPlaceAtFirst)
    {
        if (orderNum > GameDataCtx.InteractiveLessonReadingBook.totalPageNum || orderNum < 1)
        {
            return;
        }

        GameObject bookPage = Instantiate(bookPagePrefab, bookViewScrollContent);
        bookPage.GetComponent<ScrollPageInfo>().Init(this, orderNum);
        RectTransform bookPageRect = bookPage.GetComponent<RectTransform>();
        bookPageRect.sizeDelta = textBookCanvasScaler.referenceResolution;
        bookPageRect.anchoredPosition = new Vector2((orderNum - 1) * (textBookCanvasScaler.referenceResolution.x + bookPageGapSpace), 0);
        // Keeps child order matching page order when a lower page is added after higher ones.
        if (isPlaceAtFirst)
        {
            bookPage.transform.SetAsFirstSibling();
        }

        // The lambda captures this local, so when it runs it reads the path that the out parameter
        // has written into it.
        string texturePath = "";
        Action<DownloadEnum.DownloadResultType> OnCompleteDL = (DownloadEnum.DownloadResultType result) =>
        {
            Texture2D thumbNailTexture = GameUtil.Instance.GetTexture2DByPath(texturePath);

            bookPage.GetComponent<ScrollPageInfo>().SetImage(thumbNailTexture);
        };


        TextbookDownloadManager.Instance.TryDownLoadAndGetPathBookDetail(bookUuid, orderNum, TextbookDownloadManager.MaterialDetailPart.Image, OnCompleteDL, out texturePath);

    }

    /// <summary>
    /// Keeps the focused page and the pages one step away, e.g. focus 5 keeps 4, 5 and 6 and
    /// destroys every other page object, then asks Unity to free the textures no longer referenced.
    /// </summary>
    void UnloadNotFocusPage(int focusPage)
    {
        foreach (Transform pageInfo in bookViewScrollContent)
        {
            if (Mathf.Abs(pageInfo.GetComponent<ScrollPageInfo>().page - focusPage) > 1)
            {
                Destroy(pageInfo.gameObject);
            }
        }

        Resources.UnloadUnusedAssets();

    }


    /// <summary>
    /// Moves one page back or forward, stopping at either end of the book. The old page's zoom is
    /// reset before the focus moves, while GetLoadedScrollPageInfo can still find it.
    /// </summary>
    public void ShowNeigborPage(bool isPrevivous)
    {

        int nextPage;
        if (isPrevivous)
        {
            if (focusPage == 1)
            {
                return;
            }
            nextPage = focusPage - 1;
        }
        else
        {
            if (focusPage == GameDataCtx.InteractiveLessonReadingBook.totalPageNum)
            {
                return;
            }
            nextPage = focusPage + 1;
        }
        bookViewScrollRect.StopMovement();
        GetLoadedScrollPageInfo(focusPage).EndAndResetZoom();
        // Passed before BehaviourAfterChangePage runs, because that call overwrites focusPage.
        LoadAndUnLoadNeigborPages(nextPage, focusPage);

        BehaviourAfterChangePage(nextPage);

    }
    public void JumpToPage(int page)
    {
        if (page < 1 || page > GameDataCtx.InteractiveLessonReadingBook.totalPageNum)
        {
            return;
        }
        if (page == focusPage)
        {
            return;
        }
        // I had to add to this short cut
        if (page - focusPage == -1)
        {
            ShowNeigborPage(true);
            return;
        }
        if (page - focusPage == 1)
        {
            ShowNeigborPage(false);
            return;
        }

        // A jump of two or more pages rebuilds the whole page set around the target instead of
        // loading pages one by one.
        foreach (Transform pageInfo in bookViewScrollContent)
        {
            Destroy(pageInfo.gameObject);
        }
        Resources.UnloadUnusedAssets();
        ShowAndLoadPageSet(page);
        BehaviourAfterChangePage(page);

    }

    /// <summary>
    /// Loads three consecutive pages so the target has a neighbour on each side, shifting the
    /// window at the ends: page 1 loads 1-3 and the last page loads the last three. Out-of-range
    /// requests are dropped, so a one-page or two-page book gets fewer. Content is placed straight
    /// on the page with no easing.
    /// </summary>
    void ShowAndLoadPageSet(int page)
    {
        if (page == 1)
        {
            ShowAndLoadPage(GameDataCtx.InteractiveLessonReadingBook.uuid, page, false);
            ShowAndLoadPage(GameDataCtx.InteractiveLessonReadingBook.uuid, page + 1, false);
            ShowAndLoadPage(GameDataCtx.InteractiveLessonReadingBook.uuid, page + 2, false);
            bookViewScrollContentRect.anchoredPosition = new Vector2(GetXPosOfPage(page), 0);
        }
        else if (page == GameDataCtx.InteractiveLessonReadingBook.totalPageNum)
        {
            ShowAndLoadPage(GameDataCtx.InteractiveLessonReadingBook.uuid, page - 2, false);
            ShowAndLoadPage(GameDataCtx.InteractiveLessonReadingBook.uuid, page - 1, false);
            ShowAndLoadPage(GameDataCtx.InteractiveLessonReadingBook.uuid, page, false);
            bookViewScrollContentRect.anchoredPosition = new Vector2(GetXPosOfPage(page), 0);
        }
        else
        {
            ShowAndLoadPage(GameDataCtx.InteractiveLessonReadingBook.uuid, page - 1, false);
            ShowAndLoadPage(GameDataCtx.InteractiveLessonReadingBook.uuid, page, false);
            ShowAndLoadPage(GameDataCtx.InteractiveLessonReadingBook.uuid, page + 1, false);
            bookViewScrollContentRect.anchoredPosition = new Vector2(GetXPosOfPage(page), 0);
        }

    }
    /// <summary>
    /// Clears the old highlight before focusPage changes, then marks the new page and refreshes the
    /// controller.
    /// </summary>
    void BehaviourAfterChangePage(int nextPage)
    {
        int prevPage = focusPage;
        UnhighlightFocusedThumbnail(prevPage);
        focusPage = nextPage;
        HighlightFocusedThumbnail(nextPage);



        //Page Controller
        SetPageController(nextPage);

    }

    /// <summary>
    /// The parameter hides the field of the same name. The controller shows the focused page's
    /// thumbnail texture with its aspect ratio, e.g. a 288 by 162 texture gives 1.777..., followed
    /// by a "slide n / total" label.
    /// </summary>
    private void SetPageController(int focusPage)
    {
        // page Contoller
        Texture texture = pageThumbnailDict[focusPage].thumbNailImage.texture;
        pageControllerThumbnail.texture = texture;
        pageControllerThumbnailAspectFitter.aspectRatio = (float)texture.width / texture.height;

        pageControllerSlideNumTxt.text = slideString + " " + focusPage + " / " + GameDataCtx.InteractiveLessonReadingBook.totalPageNum;

        //Prev Btn & Next Btn
        if (focusPage == 1)
        {

            prevBtn.interactable = false;
            nextBtn.interactable = true;
            isPrevBtnInteractable = false;
            isNextBtnInteractable = true;


        }
        else if (focusPage == GameDataCtx.InteractiveLessonReadingBook.totalPageNum)
        {
            prevBtn.interactable = true;
            nextBtn.interactable = false;

            isPrevBtnInteractable = true;
            isNextBtnInteractable = false;

        }
        else
        {
            prevBtn.interactable = true;
            nextBtn.interactable = true;

            isPrevBtnInteractable = true;
            isNextBtnInteractable = true;
        }

        // Arrow colours follow the button states set just above.
        if (prevBtn.interactable)
        {
            prevArrowImg.color = arrowColors[0];
        }
        else
        {
            prevArrowImg.color = arrowColors[1];
        }

        if (nextBtn.interactable)
        {
            nextArrowImg.color = arrowColors[0];
        }
        else
        {
            nextArrowImg.color = arrowColors[1];
        }


    }

    public void OnStartDrag()
    {
        isBookViewDragging = true;
    }

    //to Call after Drag End: return if drag ended on different page
    public bool OnEndDrag()
    {
        if (!isBookViewDragging)
        {
            return false;
        }
        isBookViewDragging = false;
        bookViewScrollRect.StopMovement();


        int nextPage = focusPage;
        float dist = float.MaxValue;
        foreach (Transform pageInfo in bookViewScrollContent)
        {
            float curDist = Mathf.Abs(pageInfo.GetComponent<RectTransform>().position.x - bookViewCenter.position.x);

            if (curDist <= dist)
            {
                dist = curDist;
                nextPage = pageInfo.GetComponent<ScrollPageInfo>().page;
            }
        }
        bool isFocusChanged = false;
        if (nextPage != focusPage)
        {
            isFocusChanged = true;
            GetLoadedScrollPageInfo(focusPage).EndAndResetZoom();
            GetLoadedScrollPageInfo(focusPage).pageScrollRect.horizontal = false;
            GetLoadedScrollPageInfo(focusPage).pageScrollRect.vertical = false;
            LoadAndUnLoadNeigborPages(nextPage, focusPage);
            BehaviourAfterChangePage(nextPage);
        }

        return isFocusChanged;
    }

    /// <summary>
    /// Any press on the book hides the thumbnail strip and postpones the layout auto fade-out.
    /// </summary>
    public void OnPointerDown(BaseEventData data)
    {
        thumbnailPanel.SetActive(false);
        uiFadeOutTimer = uiLayoutAutoFadeOutTime;


    }

    public bool GetIsBookViewDragging()
    {
        return isBookViewDragging;
    }



    /// <summary>
    /// Adds the one page that enters the window and destroys the one that leaves it, using the
    /// window that ShowAndLoadPageSet built. Forward example: going from 2 to 3 loads 4 and drops
    /// 1. Going from 1 to 2 loads nothing, since pages 1-3 already exist. Backward example with 10
    /// pages: going from 9 to 8 loads 7 and drops 10. Going from 10 to 9 loads nothing.
    /// </summary>
    void LoadAndUnLoadNeigborPages(int focusPage, int prevPage)
    {
        if (focusPage == prevPage)
        {
            return;
        }

        if (focusPage - prevPage < 0)
        {
            if (focusPage > 1 && focusPage < GameDataCtx.InteractiveLessonReadingBook.totalPageNum - 1)
            {
                ShowAndLoadPage(GameDataCtx.InteractiveLessonReadingBook.uuid, focusPage - 1, true);
                UnloadNotFocusPage(focusPage);
            }
        }
        else if (focusPage - prevPage > 0)
        {
            if (focusPage < GameDataCtx.InteractiveLessonReadingBook.totalPageNum && focusPage > 2)
            {
                ShowAndLoadPage(GameDataCtx.InteractiveLessonReadingBook.uuid, focusPage + 1, false);
                UnloadNotFocusPage(focusPage);
            }
        }
    }

    public int GetFocusPageNum()
    {
        return focusPage;
    }

    /// <summary>
    /// Searches only the live page objects, so it returns null for any page outside the loaded
    /// window.
    /// </summary>
    public ScrollPageInfo GetLoadedScrollPageInfo(int loadedPage)
    {

        ScrollPageInfo goal = null;
        foreach (Transform t in bookViewScrollContent)
        {
            if (t.GetComponent<ScrollPageInfo>().page == loadedPage)
            {
                goal = t.GetComponent<ScrollPageInfo>();
                break;
            }
        }

        return goal;
    }

    public ScrollRect GetFocusPageScrollRect()
    {

        return GetLoadedScrollPageInfo(focusPage).pageScrollRect;
    }

    /// <summary>
    /// Returns true when the focused page's inner scroll sits at one edge and the book content has
    /// reached or passed that page's origin in the same direction. Each isAtEnd check keeps the
    /// first true result.
    /// </summary>
    public bool CheckIfFocusedPageCentered()
    {
        bool isAtEnd = false;
        if (GetLoadedScrollPageInfo(focusPage).CheckIsReachedRightEdge())
        {
            if (!isAtEnd)
            {
                isAtEnd = bookViewScrollContentRect.anchoredPosition.x >= GetXPosOfPage(focusPage); //to right
            }
        }
        if (GetLoadedScrollPageInfo(focusPage).CheckIsReachedLeftEdge())
        {
            if (!isAtEnd)
            {
                isAtEnd = bookViewScrollContentRect.anchoredPosition.x <= GetXPosOfPage(focusPage); //to left
            }
        }

        return isAtEnd;
    }



    #endregion

    #region Thumbnail
    /// <summary>
    /// Builds every thumbnail slot first, so that highlight and GetChild indexing work before any
    /// image arrives, then fills the images one by one.
    /// </summary>
    void DownloadAndCreateThumbnails(int focusPage, int totalThumbnailNum, Action onFinished)
    {
        CreateAllThumbnailEmpty(totalThumbnailNum);
        HighlightFocusedThumbnail(focusPage);
        DownloadAllThumbnailImageRecursive(totalThumbnailNum, onFinished);
    }
    void DownloadEachThumbnailImage(string bookUuid, int page, Action onFinished = null)
    {

        // Children must be in page order with no leftovers, which the one-frame wait in
        // PrepareToOpenBookCoroutine provides.
        GameObject thumbnail = thumbnailContent.GetChild(page - 1).gameObject;
        string texturePath = "";

        Action<DownloadEnum.DownloadResultType> OnCompleteDL = (DownloadEnum.DownloadResultType result) =>
        {
            Texture2D thumbNailTexture = GameUtil.Instance.GetTexture2DByPath(texturePath);
            thumbnail.GetComponent<TextbookThumbnail>().SetImage(thumbNailTexture);
            if (onFinished != null)
            {
                onFinished();
            }
        };

        TextbookDownloadManager.Instance.TryDownLoadAndGetPathBookDetail(bookUuid, page, TextbookDownloadManager.MaterialDetailPart.Thumbnail, OnCompleteDL, out texturePath);


    }

    void CreateAllThumbnailEmpty(int thumbNailCount)
    {

        for (int i = 1; i <= thumbNailCount; i++)
        {

            GameObject thumbnail = Instantiate(thumbnailPrefab, thumbnailContent);
            // A fixed 288 by 162 size, a 16:9 box.
            thumbnail.GetComponent<RectTransform>().sizeDelta = new Vector2(288, 162);
            thumbnail.GetComponent<TextbookThumbnail>().Init(this, i);
            // Add throws on a duplicate key, so InitAndOpenBook clears the dictionary before this
            // runs again.
            pageThumbnailDict.Add(i, thumbnail.GetComponent<TextbookThumbnail>());
        }


    }
    /// <summary>
    /// Shared cursor for the thumbnail chain; InitAndOpenBook resets it to 1.
    /// </summary>
    int downloadThumbnailPage;
    /// <summary>
    /// Downloads one thumbnail at a time. Each completion moves the cursor on and calls this method
    /// again, until the cursor passes thumbNailCount and onAllFinished runs. For 3 pages it
    /// downloads 1, 2 and 3 in that order, then finishes.
    /// </summary>
    void DownloadAllThumbnailImageRecursive(int thumbNailCount, Action onAllFinished)
    {
        Action onFinished = () =>
        {
            downloadThumbnailPage++;
            if (downloadThumbnailPage <= thumbNailCount)
            {
                DownloadAllThumbnailImageRecursive(thumbNailCount, onAllFinished);
            }
            else
            {
                print("Finished download all Thumbnails");
                if (onAllFinished != null)
                {
                    onAllFinished();
                }
            }

        };

        if (downloadThumbnailPage <= thumbNailCount)
        {
            DownloadEachThumbnailImage(GameDataCtx.InteractiveLessonReadingBook.uuid, downloadThumbnailPage, onFinished);
        }
    }

    void HighlightFocusedThumbnail(int focusPage)
    {
        pageThumbnailDict[focusPage].HighlightThumbnail();
    }

    void UnhighlightFocusedThumbnail(int notFocusPage)
    {
        pageThumbnailDict[notFocusPage].UnhighlightThumbnail();
    }
    #endregion
    #region Mission List
    void DownloadAndInitMissionList(string uuid, Action onFinished)
    {

        Action<List<CRMaterialQuestionDetails>> ActionOnSuccess = (List<CRMaterialQuestionDetails> detailList) =>
        {
            // Stores a copy so a return from a game can rebuild the buttons through
            // InitStoredMissionList without the network.
            GameDataCtx.CRMaterialQuestionDetaiList = new List<CRMaterialQuestionDetails>(detailList);
            InitStoredMissionList(GameDataCtx.CRMaterialQuestionDetaiList, onFinished);
        };

        // PrepareToOpenBookCoroutine waits for onFinished, so a failure offers only a retry.
        Singleton<AccountManager>.Instance.GetClassroomQuestionList(uuid, ActionOnSuccess, (AccountManager.ErrorType errorType) =>
            GameManager.PopupGeneralNetworkErrorPanel(false, true, "SERVER_CONNECTION_FAILED", null, () => DownloadAndInitMissionList(uuid, onFinished)));

    }
    /// <summary>
    /// Creates one button per question in list order and reports finished at once; an empty list
    /// just calls onFinished.
    /// </summary>
    void InitStoredMissionList(List<CRMaterialQuestionDetails> questionDetails, Action onFinished)
    {

        foreach (CRMaterialQuestionDetails question in questionDetails)
        {
            MissionButtonController questionBtn = Instantiate(missionPrefab, missionParent).GetComponent<MissionButtonController>();
            questionBtn.Init(question, this);
            missionButtonControllers.Add(questionBtn);
        }
        if (onFinished != null)
        {
            onFinished();
        }

    }

    /// <summary>
    /// Records the chosen question and its order number, then shows its description. Playing starts
    /// only from OnStageDescPanelStartBtnClick.
    /// </summary>
    public void PrepareToPlayQuestion(CRMaterialQuestionDetails details)
    {
        toPlayQuestionDetails = details;
        Singleton<AccountManager>.Instance.ChosenStageNum = details.order;
        OpenDescriptionPanel(details.info);

    }

    /// <summary>
    /// Picks the panel layout from the first images-and-text entry and falls back to the root
    /// language whenever the current-language value is empty. With no entries, or a first entry
    /// whose image and text are both empty, only the objective is shown, with a default image.
    /// </summary>
    void OpenDescriptionPanel(QuestionInStagePopupInfo qstInfo)
    {
        print("question info ::" + qstInfo.imagesAndText.Count);
        if (qstInfo.imagesAndText.Count == 0)
        {
            string objectiveContent = qstInfo.objective.GetCurrentLangValue();
            if (!string.IsNullOrEmpty(objectiveContent))
            {
                SetNoImageTextDescriptionPanel(objectiveContent, false);
            }
            else
            {
                SetNoImageTextDescriptionPanel(qstInfo.objective.GetValue(GameSetting.GetRootLanguage()), true);

            }

            return;
        }

        if (qstInfo.imagesAndText.Count > 0)
        {
            bool isImgAndTxtNull = string.IsNullOrEmpty(qstInfo.imagesAndText[0].image.GetCurrentLangValue()) &&
                                  string.IsNullOrEmpty(qstInfo.imagesAndText[0].text.GetCurrentLangValue());
            if (isImgAndTxtNull)
            {
                if (!string.IsNullOrEmpty(qstInfo.objective.GetCurrentLangValue()))
                {
                    SetNoImageTextDescriptionPanel(qstInfo.objective.GetCurrentLangValue());

                }
                else
                {
                    SetNoImageTextDescriptionPanel(qstInfo.objective.GetValue(GameSetting.GetRootLanguage()), true);
                }

                return;
            }
            print("stageInfo.imagesAndText [0].image :: " + qstInfo.imagesAndText[0].image.GetCurrentLangValue());
            print("stageInfo.imagesAndText [0].text :: " + qstInfo.imagesAndText[0].text.GetCurrentLangValue());


            if (string.IsNullOrEmpty(qstInfo.imagesAndText[0].image.GetCurrentLangValue()) &&
            !string.IsNullOrEmpty(qstInfo.imagesAndText[0].text.GetCurrentLangValue()))
            {
                stageDescriptionPanel.gameObject.SetActive(true);

            }
            else
            {
                stageDescriptionPanel.gameObject.SetActive(true);

            }

            if (!string.IsNullOrEmpty(qstInfo.objective.GetCurrentLangValue()))
            {
                stageDescriptionPanel.SetObjectiveText(qstInfo.objective.GetCurrentLangValue());
            }
            else
            {
                stageDescriptionPanel.SetObjectiveText(qstInfo.objective.GetValue(GameSetting.GetRootLanguage()));
            }
            // This check tests only for null, so an empty current-language text is still used,
            // while the objective checks above also fall back on empty.
            if (qstInfo.imagesAndText[0].text.GetCurrentLangValue() != null)
            {
                stageDescriptionPanel.SetImageText(qstInfo.imagesAndText[0].text.GetCurrentLangValue(), qstInfo.imagesAndText[0].image.GetCurrentLangValue(), false);
            }
            else
            {
                stageDescriptionPanel.SetImageText(qstInfo.imagesAndText[0].text.GetValue(GameSetting.GetRootLanguage()), qstInfo.imagesAndText[0].image.GetValue(GameSetting.GetRootLanguage()), true);
            }
        }
    }

    void SetNoImageTextDescriptionPanel(string objective, bool isRootLanguage = false)
    {
        print("no image and text ");
        stageDescriptionPanel.gameObject.SetActive(true);
        stageDescriptionPanel.SetObjectiveText(objective);
        stageDescriptionPanel.SetImageText("", "/images/General_1.png", isRootLanguage);

    }

    public void ShowHideMissionPanel(bool isShow)
    {
        missionListPanel.SetActive(isShow);
        backgroundOverlay.SetActive(isShow);

    }

    /// <summary>
    /// Saves the focus page and the return flag so the next InitAndOpenBook takes the
    /// back-from-game path. One player loads the single classroom mode. Exactly two players chooses
    /// the two-player mode, and any other count chooses four players.
    /// </summary>
    void LoadAndPlayQuestion(CRMaterialQuestionDetails toPlayQuestion)
    {
        GameDataCtx.InteractiveLessonReadingBook.currentFocusPage = focusPage;
        GameDataCtx.InteractiveLessonReadingBook.isBackFromGame = true;
        GameDataCtx.SelectedClassroomQuestionDetails = toPlayQuestion;
        print("playerNum: " + toPlayQuestion.noOfPlayers);
        if (toPlayQuestion.noOfPlayers == 1)
        {
            GameDataCtx.CurrentInGameGameMode = GameDataCtx.InGameGameMode.ClassroomQuestion;
            GameDataCtx.isSinglePlayer = true;
            GameManager.LoadGameScene(GameDataCtx.InGameGameMode.ClassroomQuestion);
        }
        else
        {
            GameDataCtx.CurrentInGameGameMode = GameDataCtx.InGameGameMode.ClassroomMultiplayer;
            GameDataCtx.isSinglePlayer = false;
            Singleton<AccountManager>.Instance.ClassroomCollabChosenPlayMode = (toPlayQuestion.noOfPlayers == 2) ?
            ClassroomCollabQuestionSelectionPanelManager.PlayMode.TwoPlayers : ClassroomCollabQuestionSelectionPanelManager.PlayMode.FourPlayers;

            ClassroomCollabQuestionSelectionPanelManager.Difficulty curDifficulty;
            switch (toPlayQuestion.difficulty)
            {
                // Any difficulty string not listed below falls back to random.
                default:
                case "random":
                    curDifficulty = ClassroomCollabQuestionSelectionPanelManager.Difficulty.random;
                    break;
                case "easy":
                    curDifficulty = ClassroomCollabQuestionSelectionPanelManager.Difficulty.easy;
                    break;
                case "intermediate":
                    curDifficulty = ClassroomCollabQuestionSelectionPanelManager.Difficulty.intermediate;
                    break;
                case "hard":
                    curDifficulty = ClassroomCollabQuestionSelectionPanelManager.Difficulty.hard;
                    break;
            }
            Singleton<AccountManager>.Instance.ClassroomCollabChosenDifficulty = curDifficulty;
            GameManager.LoadGameScene(GameDataCtx.InGameGameMode.ClassroomMultiplayer);
        }




    }
    #endregion

    #region OnButtonCallbacks
    public void ToggleUILayout()
    {
        FadeInOutLayout(!rightTopBtns.activeSelf);
    }

    /// <summary>
    /// Only one fade runs at a time: a running one is stopped before the new one starts. A fade-in
    /// also restarts the auto fade-out countdown.
    /// </summary>
    void FadeInOutLayout(bool isFadeIn)
    {
        if (isFadeIn)
        {
            uiFadeOutTimer = uiLayoutAutoFadeOutTime;
        }

        if (uiFadeCoroutineHdle != null)
        {
            StopCoroutine(uiFadeCoroutineHdle);
        }
        uiFadeCoroutineHdle = StartCoroutine(FadeInOutCoroutine(isFadeIn));
    }

    IEnumerator FadeInOutCoroutine(bool isFadeIn)
    {
        if (isFadeIn)
        {
            // Both bars are activated before their animators play, because an inactive object's
            // Animator does not run.
            rightTopBtns.SetActive(true);
            pageController.SetActive(true);
            rightTopBtns.GetComponent<Animator>().Play("RightTopBtnsFadeIn");
            pageController.GetComponent<Animator>().Play("PageControllerFadeIn");
        }
        else
        {
            rightTopBtns.GetComponent<Animator>().Play("RightTopBtnsFadeOut");
            pageController.GetComponent<Animator>().Play("PageControllerFadeOut");
        }

        // Fixed wait matching the animation length. The fade-out only deactivates the bars after
        // this wait, so the animation can be seen.
        yield return new WaitForSeconds(toggleLayoutAnimLength);

        if (!isFadeIn)
        {
            rightTopBtns.SetActive(false);
            pageController.SetActive(false);
        }

        // Update relies on this becoming null before it will start another auto fade-out.
        uiFadeCoroutineHdle = null;

    }


    #region Page Controller

    public void OnPrevPageBtnClick()
    {
        // Ignored mid-drag so a button press cannot change pages while the ScrollRect is moving
        // the content.
        if (isBookViewDragging)
        {
            return;
        }
        // The countdown is reset even when the button is disabled, so any tap keeps the layout
        // visible.
        uiFadeOutTimer = uiLayoutAutoFadeOutTime;
        if (!isPrevBtnInteractable)
        {
            return;
        }
        ShowNeigborPage(true);
        thumbnailPanel.SetActive(false);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnNextPageBtnClick()
    {
        if (isBookViewDragging)
        {
            return;
        }
        uiFadeOutTimer = uiLayoutAutoFadeOutTime;
        if (!isNextBtnInteractable)
        {
            return;
        }
        ShowNeigborPage(false);
        thumbnailPanel.SetActive(false);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }


    public void OnToggleThumbnailPanelBtnClick()
    {
        uiFadeOutTimer = uiLayoutAutoFadeOutTime;
        thumbnailPanel.SetActive(!thumbnailPanel.activeSelf);
        // Opening the strip while a fade is running restarts a fade-in, so the bars stay visible
        // while the strip is open.
        if (thumbnailPanel.activeSelf == true && uiFadeCoroutineHdle != null)
        {
            FadeInOutLayout(true);
        }
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
    #endregion
    #region Mission

    public void OnMissionBtnClick()
    {
        ShowHideMissionPanel(true);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
    public void OnMissionPanelCloseBtnClick()
    {
        ShowHideMissionPanel(false);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    #endregion
    #region StageDescriptionPanel
    /// <summary>
    /// Plays the recorded question, from the cached JSON file when one exists and otherwise by
    /// fetching it, caching it, then loading. The loading screen goes up first. On a fetch error it
    /// is hidden, and retry re-enters this whole method, so it also checks the cache again and
    /// replays the sound.
    /// </summary>
    public void OnStageDescPanelStartBtnClick()
    {

        Action<SimpleJSON.JSONNode> ActionOnSuccess = (SimpleJSON.JSONNode qstDetailJson) =>
        {
            print("Question Detail Json: " + qstDetailJson.ToString());
            TextbookDownloadManager.SaveQuestionJsonToCache(toPlayQuestionDetails, qstDetailJson);
            LoadAndPlayQuestion(toPlayQuestionDetails);
        };
        TextbookCanvasController.Instance.loadingScreen.gameObject.SetActive(true);
        Action<AccountManager.ErrorType> ActionOnError = (AccountManager.ErrorType errortype) =>
        {
            TextbookCanvasController.Instance.loadingScreen.gameObject.SetActive(false);
            GameManager.PopupGeneralNetworkErrorPanel(
                canClose: false,
                canRetry: true,
                contentStrKey: "SERVER_CONNECTION_FAILED",
                closeAction: null,
                retryAction: () =>
                {
                    OnStageDescPanelStartBtnClick();
                });
        };
        if (File.Exists(TextbookDownloadManager.GetJsonFilResourcerPath(toPlayQuestionDetails.uuid, toPlayQuestionDetails.uuid + ".json")))
        {
            LoadAndPlayQuestion(toPlayQuestionDetails);
            print("Load Question form cache: uuid: " + toPlayQuestionDetails.uuid);
        }
        else
        {
            Singleton<AccountManager>.Instance.GetClassroomQuestionDetail(toPlayQuestionDetails.uuid, ActionOnSuccess, ActionOnError);
        }

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
    public void OnStageDescPanelCloseBtnClick()
    {
        stageDescriptionPanel.gameObject.SetActive(false);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
    #endregion
    #region Others
    public void OnExitBtnClick()
    {
        // CloseBook saves the focus page and hides the panel, but leaves the page, thumbnail and
        // mission objects in place.
        CloseBook();
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
    #endregion
    #endregion
}
