/*
 * Drives the in-app report screen for one level tab at a time. Init runs first: it applies the
 * current font to every child Text, localizes the fixed labels, and sets the score denominator and
 * user name. ShowSingleTabContent then fills every page from the tab's Report and shows page 1. It
 * switches to the locked or no-data overlay when needed. ShowPage can later switch pages and
 * starts the slide, fade and knowledge-bar animations. Each animation keeps its Coroutine handle
 * so a new start first stops the earlier run on the same element.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IARUIManager : MonoBehaviour
{
    /// <summary>
    /// Supplies the grade calculation and the page count used by the page controller.
    /// </summary>
    public IARManager iARManager;

    [Header("Layout")]
    public GameObject noDataLayout;
    public Text noDataTitleTxt;
    public Text noDataContentTxt;
    public Text playMissionBtnTxt;
    [Space(5f)]
    public GameObject lockedLayout;
    public Text lockedContentTxt;
    [Space(5f)]
    public GameObject generalLoadingScreen;

    [Header("Left Objects")]
    public Text gradeTextTxt;
    public Text gradeTxt;
    public Text userNameTxt;
    public Text overallScoreTxt;
    public Text scoreNumeratorTxt;
    public Text scoreDenominatorTxt;
    public Text lastUpdatedAtTxt;
    [Space(5f)]
    public Image spacemanImg;
    public Image gradeColorMask;
    /// <summary>
    /// Per-frame increment of the Lerp factor, shared by the color disk and the knowledge-point
    /// bar. At 0.1, a bar reaches its target after about ten frames.
    /// </summary>
    public float gradeColorDishAnimSpeed = 0.1f;

    [Header("Page Controller")]
    public Vector2[] pageSlideAnchoredPoses;
    [Space(5f)]
    public GameObject pageController;
    public Button prevPageBtn;
    public Image prevPageBtnArrow;
    public Button nextPageBtn;
    public Image nextPageBtnArrow;
    public Text pageNumTxt;
    /// <summary>
    /// Entry i holds page i+1; ShowPage activates only the entry matching the requested page.
    /// </summary>
    public GameObject[] pageObjsDrawer;
    public float pageSlideStep = 10f;
    public float fadeInStep = 0.1f;
    /// <summary>
    /// Handles are kept so the next start can stop a still-running animation that drives the same
    /// property.
    /// </summary>
    private Coroutine slideInPageCoroutineHandle;
    private Coroutine fadeInPageCoroutineHandle;
    private Coroutine fadeInGradeCoroutineHandle;
    private Coroutine knowledgePointBarCoroutineHandle;
    private Coroutine colorDiskAnimCoroutineHandle;
    private Coroutine refreshPage4ContentCoroutine;
    

    [Header("Page 1")]
    public Image levelIconImg;
    [Space(5f)]
    public Text timeSpentTxt;
    public Text timeSpentHrTxt;
    public Text timeSpentHrUnitTxt;
    public Text timeSpentMinTxt;
    public Text timeSpentMinUnitTxt;
    public Text missionPlayedTxt;
    public Text missionPlayedDataTxt;
    public Text missionPlayedTotalTxt;
    public Text starCollectedTxt;
    public Text starCollectedDataTxt;
    public Text starCollectedTotalTxt;
    [Space(5f)]
    public Text recommendationTxt;
    public Text recommandationContentTxt;

    [Header("Page 2")]
    public Text missionCompletenessTxt;
    [Space(5f)]
    public Text completedTxt;
    public Text completedNumTxt;
    public Text completedPerTxt;
    [Space(5f)]
    public Text attemptedTxt;
    public Text attemptedNumTxt;
    public Text attemptedPerTxt;
    public Text orLessTxt;
    [Space(5f)]
    public Text notPlayedTxt;
    public Text notPlayedNumTxt;
    public Text notPlayedPerTxt;

    [Header("Page 3")]
    public Text knowledgePointTxt;
    public Text knowledgePointScoreTxt;
    public Text knowledgePointTotalTxt;
    public Image knoledgePointProgressBarMask;
    
    /// <summary>
    /// Target fill for the page-3 bar, computed per tab and only animated when page 3 is shown.
    /// </summary>
    private float knowledgePointBarFillAmount;
    [Space(5f)]
    public Text gradeBreakdownTxt;

    [Header("Page 4")]
    public Text tryImproveTxt;
    public Text tryImproveNameTxt;
    public Text tryImproveContentTxt;

    /// <summary>
    /// Scores are out of 100; used both for the " / 100" label and to normalize score into the
    /// grade weight.
    /// </summary>
    const float overallScoreTotal = 100f;
    /// <summary>
    /// Target fill of the grade color disk for each grade; None leaves the disk empty and Grade8
    /// fills it completely.
    /// </summary>
    static readonly Dictionary<IAREnum.Grade, float> GradeColorMaskTargetFillAmountDict = new Dictionary<IAREnum.Grade, float>(){
        { IAREnum.Grade.None,   0.000f },
        { IAREnum.Grade.Grade1, 0.248f },
        { IAREnum.Grade.Grade2, 0.332f },
        { IAREnum.Grade.Grade3, 0.415f },
        { IAREnum.Grade.Grade4, 0.499f },
        { IAREnum.Grade.Grade5, 0.583f },
        { IAREnum.Grade.Grade6, 0.667f },
        { IAREnum.Grade.Grade7, 0.750f },
        { IAREnum.Grade.Grade8, 1.000f }
    };

    [Header("Others")]
    public List<GameObject> fadeInExceptionObjs;

    public void Init()
    {
        Font font = Singleton<LanguageManager>.Instance.GetFont();
        // The true argument includes inactive children, so labels on hidden pages also get the
        // font.
        foreach (var text in GetComponentsInChildren<Text>(true))
        {
            text.font = font;
        }
        // Maps each static label to its language key; SetWord fills them in one call, so per-tab
        // values set later are not overwritten here.
        var wordDict = new Dictionary<Text, string>{
            { gradeTextTxt,          "IAR_GRADE" },
            { overallScoreTxt,       "IAR_OVERALL_SCORE" },
            { timeSpentTxt,          "IAR_TIME_SPENT" },
            { timeSpentHrUnitTxt,    "IAR_HOUR" },
            { timeSpentMinUnitTxt,   "IAR_MIN" },
            { missionPlayedTxt,      "IAR_MISSION_PLAYED" },
            { starCollectedTxt,      "IAR_COLLECTED" },
            { recommendationTxt,     "IAR_RECOMMENDATION" },
            { missionCompletenessTxt,"IAR_MISSION_COMPLETENESS" },
            { knowledgePointTxt,     "IAR_KNOWLEDGE_POINT_GAIN" },
            { gradeBreakdownTxt,     "IAR_GRADE_BREAKDOWN" },
            { tryImproveTxt,         "IAR_TRY_TO_IMPROVE" },
            /* others */
            { noDataTitleTxt,        "IAR_NO_DATA" },
            { noDataContentTxt,      "IAR_NO_DATA_CONTENT" },
            { playMissionBtnTxt,     "IAR_PLAY_MISSION" },
            { lockedContentTxt,      "IAR_GET_FULL_VERSION" },
            { orLessTxt,             "IAR_OR_LESS" },
            { completedTxt,          "IAR_THREE_STARS" },
            { attemptedTxt,          "IAR_TWO_STARS" },
            { notPlayedTxt,          "IAR_NOT_YET_PLAYED" } 
        };
        Singleton<LanguageManager>.Instance.SetWord(wordDict);

        scoreDenominatorTxt.text = " / " + overallScoreTotal.ToString();

        userNameTxt.text = Singleton<AccountManager>.Instance.DisplayName;

    }

    public void ShowSingleTabContent(InAppReportJson.LevelTab level, LCEnum.ProgramType programType, int levelOrderByProgramType)
    {
        StartCoroutine(ShowSingleTabContentCoroutine(level, programType, levelOrderByProgramType));
    }

    /// <summary>
    /// All work happens synchronously before the single yield, which only waits for the end of the
    /// frame before the coroutine ends.
    /// </summary>
    private IEnumerator ShowSingleTabContentCoroutine(InAppReportJson.LevelTab level, LCEnum.ProgramType programType, int levelOrderByProgramType)
    {
        lockedLayout.SetActive(level.locked);
        noDataLayout.SetActive(!level.locked && !level.played);
        // A locked tab counts as no data even if played; then the page controller is hidden and
        // the grade and page appear instantly instead of fading or sliding.
        bool isNoData = level.locked || !level.played;
        InAppReportJson.Report report = level.report;

        // For example, a score of 75 gives a weight of 0.75, which iARManager turns into the grade
        // driving the avatar and color disk.
        float scoreWeight = report.score / overallScoreTotal;
        IAREnum.Grade grade = iARManager.CalculateGrade(scoreWeight);

        UpdateSpacemanSprite(grade);
        UpdateColorDisk(grade);
        // The displayed grade string comes straight from the report, independent of the grade
        // computed above.
        UpdateGrade(report.grade, !isNoData);
        // Negative scores display as 0.
        scoreNumeratorTxt.text = (report.score >= 0) ? report.score.ToString() : "0";
        lastUpdatedAtTxt.text = GetLastUpdateFormatedString(report.lastUpdateAt);
        SetPageControllerActive(!isNoData);
        levelIconImg.sprite = IARAssetRef.Instance.GetLevelIconSprite(programType, levelOrderByProgramType);
        string[] parsedTime = GetTimeFormatedString(report.timeSpent);
        timeSpentHrTxt.text = parsedTime[0];
        timeSpentMinTxt.text = parsedTime[1];
        missionPlayedDataTxt.text = report.missionPlayed.ToString();
        starCollectedDataTxt.text = report.starCollected.ToString();
        missionPlayedTotalTxt.text = " / " + report.missionTotal;
        starCollectedTotalTxt.text = " / " + report.starTotal;
        recommandationContentTxt.text = report.recommendation;

        completedNumTxt.text = report.completeness.complete.numOfMission.ToString();
        completedPerTxt.text = report.completeness.complete.percentage + "%";
        attemptedNumTxt.text = report.completeness.attempted.numOfMission.ToString();
        attemptedPerTxt.text = report.completeness.attempted.percentage + "%";
        notPlayedNumTxt.text = report.completeness.notPlayedYet.numOfMission.ToString();
        notPlayedPerTxt.text = report.completeness.notPlayedYet.percentage + "%";

        knowledgePointScoreTxt.text = report.kpGained.ToString();
        knowledgePointTotalTxt.text = " / " + report.kpTotal.ToString();

        knowledgePointBarFillAmount = (float)report.kpGained / (float)report.kpTotal;
        // The bar is reset here and animated up only when page 3 is shown.
        knoledgePointProgressBarMask.fillAmount = 0f;

        tryImproveNameTxt.text = report.tryToImprove.name;
        tryImproveContentTxt.text = report.tryToImprove.description;

        ShowPage(1, !isNoData);

        yield return new WaitForEndOfFrame();
    }

    private void UpdateSpacemanSprite(IAREnum.Grade grade)
    {
        spacemanImg.sprite = IARAssetRef.Instance.GetAvatarSprite(grade);
    }

    private void UpdateColorDisk(IAREnum.Grade grade)
    {
        if (colorDiskAnimCoroutineHandle != null)
        {
            StopCoroutine(colorDiskAnimCoroutineHandle);
        }
        colorDiskAnimCoroutineHandle = StartCoroutine(UpdateColorDiskCoroutine(grade));
    }
    /// <summary>
    /// Mathf.Lerp clamps its factor to 0..1, so once accuStep reaches 1 the fill equals the target
    /// and the loop exits. For Grade4 (0.499) at speed 0.1 the fill climbs by about 0.05 per frame.
    /// A target of 0 exits after the first frame.
    /// </summary>
    private IEnumerator UpdateColorDiskCoroutine(IAREnum.Grade grade)
    {
        float targetStep = GradeColorMaskTargetFillAmountDict[grade];
        float accuStep = 0f;
        do
        {
            gradeColorMask.fillAmount = Mathf.Lerp(0, targetStep, accuStep);
            yield return null;
            accuStep += gradeColorDishAnimSpeed;
        } while (gradeColorMask.fillAmount < targetStep);
    }

    /// <summary>
    /// Same stepping as the color disk, reusing its speed, but aimed at the knowledge-point fill
    /// fraction.
    /// </summary>
    private IEnumerator KnowledgePointBarCoroutine(float targetFill)
    {
        float accuStep = 0f;
        do
        {
            knoledgePointProgressBarMask.fillAmount = Mathf.Lerp(0, targetFill, accuStep);
            yield return null;
            accuStep += gradeColorDishAnimSpeed;
        } while (knoledgePointProgressBarMask.fillAmount < targetFill);
    }

    private void UpdateGrade(string grade, bool isFadeIn)
    {
        gradeTxt.text = grade;

        if (fadeInGradeCoroutineHandle != null)
        {
            StopCoroutine(fadeInGradeCoroutineHandle);
        }
        // A step of 1 makes the fade finish at once, used when there is no data to show.
        float step = isFadeIn ? fadeInStep : 1f;

        fadeInGradeCoroutineHandle = StartCoroutine(GameManager.FadeInOutCoroutine(0f, 1f, step, gradeTxt.gameObject, null));

    }

    private void UpdatePageControllerUI(int currPage)
    {
        pageNumTxt.text = currPage + " / " + iARManager.GetMaxPage();
        // Previous is disabled on page 1 and next on the last page; disabled arrows turn grey.
        prevPageBtn.interactable = !(currPage == 1);
        nextPageBtn.interactable = !(currPage == iARManager.GetMaxPage());
        prevPageBtnArrow.color = (prevPageBtn.interactable) ? GameDataConstant.BlueColor_BtnIcon : GameDataConstant.LightGreyColor;
        nextPageBtnArrow.color = (nextPageBtn.interactable) ? GameDataConstant.BlueColor_BtnIcon : GameDataConstant.LightGreyColor;
    }

    public void ShowPage(int pageNum, bool isShowAnim)
    {
        // Resetting here means leaving and re-entering page 3 replays the bar from empty.
        knoledgePointProgressBarMask.fillAmount = 0f;
        int pageNumIndex = pageNum - 1;
        for (int i = 0; i < pageObjsDrawer.Length; i++)
        {
            bool isShown = (i == pageNumIndex);

            pageObjsDrawer[i].SetActive(isShown);
            // Only does anything when page 3 is requested. It is passed to the slide coroutine, so
            // the bar animation is started from there. When isShowAnim is false the slide is
            // skipped and this action is not handed anywhere.
            System.Action wrapped = () => 
            {
                if (pageNum == 3)
                {
                    if (knowledgePointBarCoroutineHandle != null)
                    {
                        StopCoroutine(knowledgePointBarCoroutineHandle);
                    }
                    knowledgePointBarCoroutineHandle = StartCoroutine(KnowledgePointBarCoroutine(knowledgePointBarFillAmount));
                }
            };

            if (isShown)
            {
                if (slideInPageCoroutineHandle != null)
                {
                    StopCoroutine(slideInPageCoroutineHandle);
                }

                if (isShowAnim)
                {
                    slideInPageCoroutineHandle = StartCoroutine(GameManager.SlideInOutCoroutine(pageSlideAnchoredPoses[0], pageSlideAnchoredPoses[1], pageSlideStep, pageObjsDrawer[i], wrapped));
                }
                else
                {
                    // Without animation the page is placed directly at its resting position.
                    pageObjsDrawer[i].GetComponent<RectTransform>().anchoredPosition = pageSlideAnchoredPoses[1];                    
                }
                
                if (fadeInPageCoroutineHandle != null)
                {
                    StopCoroutine(fadeInPageCoroutineHandle);
                }
                float step = isShowAnim ? fadeInStep : 1f;
                fadeInPageCoroutineHandle = StartCoroutine(GameManager.FadeInOutCoroutine(0f, 1f, step, pageObjsDrawer[i], null, fadeInExceptionObjs));
            }
            
            UpdatePageControllerUI(pageNum);
        }
    }

    private void SetPageControllerActive(bool isActive)
    {
        pageController.SetActive(isActive);
    }

    private string[] GetTimeFormatedString(int timeSpentMilliSec)
    {
        ///return new string[2] {hr, min}
        string[] final = new string[2];

        // Integer division drops leftover seconds, e.g. 5,400,000 ms gives 90 min, shown as "1" hr
        // and "30" min; 119,999 ms gives 1 min.
        int totalMin = timeSpentMilliSec / 1000 / 60;

        int hr = totalMin / 60;
        int min = totalMin % 60;
        // Any nonzero time under a minute shows one minute, so 30000 ms reads 0 hr 01 min rather
        // than 00; zero or negative time shows 00, and a whole hour keeps its 00 minutes.
        min = (timeSpentMilliSec > 0) ? ((totalMin > 0) ? min : 1) : 0; // round up for mins

        final[0] = hr.ToString();
        final[1] = min.ToString("00");
        return final;
    }

    private string GetLastUpdateFormatedString(long lastUpdatedTimeStamp)
    {
        // The prefix is always prepended. When the conversion succeeds, its result is inserted
        // into the time-ago template; otherwise the converted output is appended as returned.
        string lastUpdateFixWord = Singleton<LanguageManager>.Instance.GetWord("IAR_LAST_UPDATED") + " ";
        string output;
        if (GameManager.TryConvertToLocalizedComparativeDateTimeDisplay(out output, lastUpdatedTimeStamp,
            false, System.DateTime.Now, GameManager.DateTimeDisplayUnit.Minute))
        {
            return lastUpdateFixWord + Singleton<LanguageManager>.Instance.GetWord("IAR_TIME_AGO", new[] { output });
        }
        else
        {
            return lastUpdateFixWord + output;
        }
    }
}
