/*
 * Drives the in-app report screen. Init shows a loading screen and fetches the report data, or
 * parses a debug JSON string, then builds one tab per level with Full Version tabs moved to the
 * front, and opens the preselected tab. Opening a tab resets paging, asks IARUIManager to show its
 * content, rebuilds the score breakdown rows and highlights only that tab. The play button writes
 * the showing tab's level back to AccountManager, and CreateTabs reads it to preselect that tab
 * when the screen is built again.
 */
using System.Collections.Generic;
using Dallatix.Core;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class IARManager : MonoBehaviour
{
    public IARUIManager uiManager;
    public Transform tabParent_1_To_3;
    public Transform tabParent_More_Than_3;
    public Transform gradeBreakdownParent;
    public IARTabController tabPrefab;
    public IARGradeBreakdownController gradeBreakdownPrefab;
    /// <summary>
    /// Spawned tabs and breakdown rows are kept so that a rebuild can destroy the old instances
    /// first.
    /// </summary>
    private List<IARTabController> iARTabControllers = new List<IARTabController>();
    private List<IARGradeBreakdownController> iARGradeBreakdownControllers = new List<IARGradeBreakdownController>();

    [Header("Debug Only")]
    public bool isUseDebugJson;
    public string debugJsonString;
    private InAppReportJson inAppReportJson;

    /// <summary>
    /// The page shown inside the current tab's content, from 1 to maxPage; it resets to 1 whenever
    /// a tab opens.
    /// </summary>
    private int currPage = 1;
    private const int maxPage = 4;
    /// <summary>
    /// Divisor that turns a kp score into a fraction, so a score of 65 becomes 0.65.
    /// </summary>
    private const float breakdownGradeTotalScore = 100f;

    private int showingTabLevelId;
    private IARTabController showingTab;

    private InAppReportJson GetDebugInAppReportJson()
    {
        // Each element of the top-level JSON array is serialized again and converted into a
        // LevelTab, in array order.
        JSONArray jsonArray = JSON.Parse(debugJsonString).AsArray;

        InAppReportJson returnBean = new InAppReportJson();
        foreach(var item in jsonArray) 
        {
            var inAppReportLevel = GameUtil.GetClassFromJSONString<InAppReportJson.LevelTab>(item.ToString());
            returnBean.AddLevelTab(inAppReportLevel);
        }
        return returnBean;
    }

    private void Start()
    {
        // Cleared before Init, so Start always fetches from AccountManager rather than from the
        // inspector string.
        isUseDebugJson = false;
        Init();
    }

    private void Init()
    {
        // Tabs are built before uiManager.Init, and the first tab's content is shown only when at
        // least one tab survived filtering; the loading screen is hidden in both cases.
        var successCallback = new System.Action<InAppReportJson>((inAppReportJson) =>
        {
            this.inAppReportJson = inAppReportJson;

            var firstTabController = CreateTabs(this.inAppReportJson);
            uiManager.Init();
            if (firstTabController != null)
            {
                ShowAndCreateSingleTabContent(firstTabController);
            }
            uiManager.generalLoadingScreen.SetActive(false);
        });

        var errorCallback = new System.Action<AccountManager.ErrorType>((errorType) =>
        {
            // Init is passed as one of the callbacks, so choosing it runs the whole fetch again
            // and shows the loading screen again.
            GameManager.PopupGeneralNetworkErrorPanel(true, true, "SERVER_CONNECTION_FAILED", OnBackBtnClick, Init);
        });

        uiManager.generalLoadingScreen.SetActive(true);
        if(isUseDebugJson) 
        {
            successCallback(GetDebugInAppReportJson());
        }
        else 
        {
            Singleton<AccountManager>.Instance.GetStudentGameReportList(successCallback, errorCallback);
        }
    }

    private IARTabController CreateTabs(InAppReportJson inAppReportJson)
    {
        // Destroy old tabs
        foreach (var iARTabController in iARTabControllers)
        {
            Destroy(iARTabController.gameObject);
        }
        iARTabControllers.Clear();
        // Lets Unity free the assets that only the destroyed tabs were using.
        Resources.UnloadUnusedAssets();

        // Sort and filter tabs
        List<InAppReportJson.LevelTab> levelTabOrderedList = new List<InAppReportJson.LevelTab>();
        // The three lists are parallel: index i in each describes the same tab, and ReorderTabs
        // moves entries in all three together.
        List<LCEnum.ProgramType> programTypeParallelList = new List<LCEnum.ProgramType>();
        List<int> levelOrderParallelList = new List<int>();
        // Stays -1 unless a previous selection matches; ReorderTabs then turns -1 into 0, so the
        // first ordered tab opens.
        int selectedIndex = -1;
        for(int i = 0; i < inAppReportJson.levelTabs.Count; i++) 
        {
            LCEnum.ProgramType programType = Singleton<AccountManager>.Instance.GetLevelManager_LC().GetProgramTypeByLevelId(inAppReportJson.levelTabs[i].levelId);

            // Hide learning kit if not supported currently
            if(programType == LCEnum.ProgramType.LearningKit && !GameManager.GetIsSupportLearningKitFeature()) 
            {
                continue;
            }

            int levelOrder = Singleton<AccountManager>.Instance.GetLevelManager_LC().GetLevelOrderById(inAppReportJson.levelTabs[i].levelId);

            levelTabOrderedList.Add(inAppReportJson.levelTabs[i]);
            programTypeParallelList.Add(programType);
            levelOrderParallelList.Add(levelOrder);

            // Only the first tab whose level id equals the chosen level counts, and only when a
            // program type has been selected.
            if(Singleton<AccountManager>.Instance.LCSelectedProgramType != LCEnum.ProgramType.None && selectedIndex < 0 && inAppReportJson.levelTabs[i].levelId == Singleton<AccountManager>.Instance.ChosenLevelId) 
            {
                selectedIndex = levelTabOrderedList.Count - 1;
            }
        }

        // Reorder and instantiate tabs
        ReorderTabs(ref levelTabOrderedList, ref programTypeParallelList, ref levelOrderParallelList, ref selectedIndex);
        // True only when there is exactly one tab. Init receives the negation, so a lone tab gets
        // a non-interactable button, while two or more tabs get interactable ones.
        bool isInteractable = levelTabOrderedList.Count == 1;
        // Up to three tabs use one container, and four or more use the other.
        Transform tabParent = levelTabOrderedList.Count <= 3 ? tabParent_1_To_3 : tabParent_More_Than_3;
        tabParent.gameObject.SetActive(true);
        for (int i = 0; i < levelTabOrderedList.Count; i++) 
        {
            IARTabController instance = Instantiate(tabPrefab, tabParent);
            instance.Init(this, levelTabOrderedList[i], programTypeParallelList[i], levelOrderParallelList[i], !isInteractable);
            iARTabControllers.Add(instance);
        }

        // Returns null when every tab has been filtered out, because there is no tab to select.
        return iARTabControllers.Count > 0 ? iARTabControllers[selectedIndex] : null;
    }

    /// <summary>
    /// Insertion pass: each tab from the second onward walks left while CompareTabs says it must
    /// come before its left neighbour, and is then moved there in all three lists. For example,
    /// [Explorer 1, FullVersion 2, Explorer 3] becomes [FullVersion 2, Explorer 1, Explorer 3].
    /// </summary>
    private void ReorderTabs(ref List<InAppReportJson.LevelTab> levelTabOrderedList, ref List<LCEnum.ProgramType> programTypeParallelList, ref List<int> levelOrderParallelList, ref int selectedIndex)
    {
        if(levelTabOrderedList == null) 
        {
            return;
        }

        for(int i = 0; i < levelTabOrderedList.Count; i++) 
        {
            if(i > 0) 
            {
                int previousIndex = i;

                InAppReportJson.LevelTab currLevelTab = levelTabOrderedList[i];
                LCEnum.ProgramType currProgramType = programTypeParallelList[i];
                int currLevelOrder = levelOrderParallelList[i];

                LCEnum.ProgramType previousProgramType = programTypeParallelList[i - 1];
                int previousLevelOrder = levelOrderParallelList[i - 1];

                // Stops at index 0 or at the first left neighbour that CompareTabs accepts; equal
                // level orders are accepted, so such tabs keep their relative order.
                while(previousIndex > 0 && !CompareTabs(currProgramType, currLevelOrder, previousProgramType, previousLevelOrder)) 
                {
                    previousIndex--;
                    if(previousIndex > 0) 
                    {
                        previousProgramType = programTypeParallelList[previousIndex - 1];
                        previousLevelOrder = levelOrderParallelList[previousIndex - 1];
                    }
                }

                // With switch
                if(previousIndex != i) 
                {
                    levelTabOrderedList.RemoveAt(i);
                    programTypeParallelList.RemoveAt(i);
                    levelOrderParallelList.RemoveAt(i);

                    levelTabOrderedList.Insert(previousIndex, currLevelTab);
                    programTypeParallelList.Insert(previousIndex, currProgramType);
                    levelOrderParallelList.Insert(previousIndex, currLevelOrder);

                    // Keeps selectedIndex on the same tab: the moved tab takes the new slot, and a
                    // tab lying in between shifts right by one. In the example, Explorer 1
                    // selected at index 0 ends up at 1.
                    if(selectedIndex == i) 
                    {
                        selectedIndex = previousIndex;
                    }
                    else if(selectedIndex >= previousIndex && selectedIndex < i) 
                    {
                        selectedIndex++;
                    }
                }
            }
        }

        if(selectedIndex < 0) 
        {
            selectedIndex = 0;
        }
    }

    /// <summary>
    /// Returns true when the current tab may stay after the previous one. Within the same program
    /// it needs an equal or higher level order; across programs it is accepted unless the current
    /// tab is Full Version, which pushes Full Version tabs ahead of all others.
    /// </summary>
    private bool CompareTabs(LCEnum.ProgramType currentProgramType, int currentLevelOrder, LCEnum.ProgramType previousProgramType, int previousLevelOrder)
    {
        if(currentProgramType == previousProgramType) 
        {
            if(currentLevelOrder >= previousLevelOrder) 
            {
                return true;
            }
            else 
            {
                return false;
            }
        }

        // If Full Version, then must be first
        if(currentProgramType == LCEnum.ProgramType.FullVersion) 
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Also called when a tab button is clicked; paging restarts at 1 before the UI shows the new
    /// tab.
    /// </summary>
    public void ShowAndCreateSingleTabContent(IARTabController targetTab)
    {
        showingTab = targetTab;

        InAppReportJson.LevelTab level = targetTab.GetLevelTab();

        currPage = 1;
        uiManager.ShowSingleTabContent(level, targetTab.GetProgramType(), targetTab.GetLevelOrderByProgramType());
        CreateGradeBreakdown(level);

        foreach (var iARTabController in iARTabControllers)
        {
            // Tabs are compared by reference, so exactly the target tab ends up highlighted.
            iARTabController.SetIsSelectedUI(iARTabController == targetTab);
        }
    }

    private void CreateGradeBreakdown(InAppReportJson.LevelTab level)
    {
        // Destroy old prefabs
        foreach (var iARGradeBreakdownController in iARGradeBreakdownControllers)
        {
            Destroy(iARGradeBreakdownController.gameObject);
        }
        iARGradeBreakdownControllers.Clear();
        Resources.UnloadUnusedAssets();

        // One row per kp, in report order. For example, a score of 65 becomes 0.65 and then
        // Grade4, which picks the row's background tier, while the text shown is the report's own
        // grade string.
        foreach (var kp in level.report.kps)
        {
            var instance = Instantiate(gradeBreakdownPrefab, gradeBreakdownParent);
            float scorePercent = kp.score / breakdownGradeTotalScore;
            scorePercent = scorePercent < 0 ? 0 : scorePercent;     // Clamp in case kp score is negative (presumably no case)
            // Because of the clamp, CalculateGrade never returns None from here.
            IAREnum.Grade kpGrade = CalculateGrade(scorePercent);

            instance.Init(kp.kpName, kp.grade, kpGrade);
            iARGradeBreakdownControllers.Add(instance);
        }
    }

    public int GetMaxPage()
    {
        return maxPage;
    }

    /// <summary>
    /// The bands are 0.1 wide from 0.4 upward: below 0.4 gives Grade1, 0.4 up to 0.5 gives Grade2,
    /// and so on to Grade7 for 0.9 up to 1.0, with 1.0 or above giving Grade8; negative values give
    /// None. For example, 0.72 gives Grade5.
    /// </summary>
    public IAREnum.Grade CalculateGrade(float scorePercent) 
    {
        var grade = IAREnum.Grade.None;
        if (scorePercent < 0)
        {
            grade = IAREnum.Grade.None;
        }
        else if (scorePercent < 0.4f)
        {
            grade = IAREnum.Grade.Grade1;
        }
        else if (scorePercent >= 0.4f && scorePercent < 0.5f)
        {
            grade = IAREnum.Grade.Grade2;
        }
        else if (scorePercent >= 0.5f && scorePercent < 0.6f)
        {
            grade = IAREnum.Grade.Grade3;
        }
        else if (scorePercent >= 0.6f && scorePercent < 0.7f)
        {
            grade = IAREnum.Grade.Grade4;
        }
        else if (scorePercent >= 0.7f && scorePercent < 0.8f)
        {
            grade = IAREnum.Grade.Grade5;
        }
        else if (scorePercent >= 0.8f && scorePercent < 0.9f)
        {
            grade = IAREnum.Grade.Grade6;
        }
        else if (scorePercent >= 0.9f && scorePercent < 1.0f)
        {
            grade = IAREnum.Grade.Grade7;
        }
        else if (scorePercent >= 1.0f)
        {
            grade = IAREnum.Grade.Grade8;
        }

        return grade;
    }

    public void OnPrevBtnClick()
    {
        // Page 1 is the lower bound, so a click there does nothing.
        if (currPage == 1)
        {
            return;
        }

        currPage--;
        uiManager.ShowPage(currPage, true);
    }

    public void OnNextBtnClick()
    {
        // maxPage (4) is the upper bound, so a click there does nothing.
        if (currPage == maxPage)
        {
            return;
        }

        currPage++;
        uiManager.ShowPage(currPage, true);
    }

    public void OnBackBtnClick()
    {
        Singleton<GameUtil>.Instance.LoadScene(GameDataCtx.IAREntryScene);
    }

    public void OnPlayMissionBtnClick()
    {
        // These values persist on AccountManager, so returning to this screen reopens this tab
        // through CreateTabs.
        Singleton<AccountManager>.Instance.ChosenLevelId = showingTab.GetLevelTab().levelId;
        Singleton<AccountManager>.Instance.LCSelectedProgramType = showingTab.GetProgramType();
        Singleton<AccountManager>.Instance.ChosenLevelKey = showingTab.GetLevelOrderByProgramType();

        // Learning Kit levels open their own scene; every other program opens the learning center
        // level scene.
        if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit) 
        {
            Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.LearningKit);
        }
        else 
        {
            Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.LearningCenterLevel);
        }
    }
}
