/*
 * Shows the end-of-level result panel and routes its buttons to caller-supplied actions.
 * InitAndShowResultPanel stores the counts and callbacks and clears the presenter's texts. It then
 * registers localization keys per label, whose first parameter is a colour code chosen by whether
 * each value meets its target. It applies them through LanguageManager.SetWord, then activates the
 * panel and starts the presenter's animated text. The button handlers switch between the result
 * panel, the view-solution panel and the background mask before invoking the stored actions. Those
 * actions and bestCmdsCnt come from InitAndShowResultPanel, so it must run before any button is
 * used.
 */
using System;
using System.Collections.Generic;
using Dallatix.Core;
using Febucci.UI;
using UnityEngine;
using UnityEngine.UI;

public class CSResultPanelManager : MonoBehaviour
{
    #region Parameters

    /// <summary>
    /// Passed as the first parameter of the count labels: the first code marks a value that meets
    /// its target, the second one that falls short.
    /// </summary>
    private const string TEXT_COLOR_CODE_BEST_SOLUTION = "FED90C";
    private const string TEXT_COLOR_CODE_NOT_BEST_SOLUTION = "FF848D";

    private bool isBestSolution;
    private ARBoardVariable.BoardMode boardMode;

    private int totalCrystalCnt;
    /// <summary>
    /// Kept so OnViewSolutionBtnClick can later describe the best command count.
    /// </summary>
    private int bestCmdsCnt;

    private Action onHomeBtnClickAction;
    private Action onReplayBtnClickAction;
    private Action onViewBtnClickAction;
    #endregion


    #region Life cycle functions

    
    public CSResultPanelViewPresenter viewPresenter;

    /// <summary>
    /// Both dictionaries persist across calls. A label registered once keeps being re-applied by
    /// every later SetWord call, with its last stored parameters.
    /// </summary>
    private Dictionary<Text, string> labelToKeyDict = new Dictionary<Text, string>();
    private Dictionary<Text, string[]> labelToParamsDict = new Dictionary<Text, string[]>();

    /// <summary>
    /// Equivalent to an indexer assignment on each dictionary. A null paramStrArr leaves any
    /// parameters stored earlier for that label unchanged rather than removing them.
    /// </summary>
    private void AddOrUpdateLabelToKeyDict(Text text, string keyStr, string[] paramStrArr = null)
    {
        if (labelToKeyDict.ContainsKey(text))
        {
            labelToKeyDict[text] = keyStr;
        }
        else
        {
            labelToKeyDict.Add(text, keyStr);
        }

        if (paramStrArr != null)
        {
            if (labelToParamsDict.ContainsKey(text))
            {
                labelToParamsDict[text] = paramStrArr;
            }
            else
            {
                labelToParamsDict.Add(text, paramStrArr);
            }
        }
    }

    public void InitAndShowResultPanel(
        bool isBestSolution, 
        int collectedCrystalCnt, 
        int usedCmdsCnt, 
        int totalCrystalCnt, 
        int bestCmdsCnt, 
        int usedTime, 
        Action onHomeBtnClickAction, 
        Action onReplayBtnClickAction, 
        Action onViewBtnClickAction)
    {
        this.isBestSolution = isBestSolution;
        this.totalCrystalCnt = totalCrystalCnt;
        this.bestCmdsCnt = bestCmdsCnt;
        this.onHomeBtnClickAction = onHomeBtnClickAction;
        this.onReplayBtnClickAction = onReplayBtnClickAction;
        this.onViewBtnClickAction = onViewBtnClickAction;
        
        viewPresenter.HideAllAnimNoticeObject();
        // Both texts are emptied and given the current language's font before the animated text
        // flow writes them.
        viewPresenter.solutionTypeText.text = "";
        viewPresenter.solutionTypeDescriptionText.text = "";
        viewPresenter.solutionTypeText.font = Singleton<LanguageManager>.Instance.GetFont();
        viewPresenter.solutionTypeDescriptionText.font = Singleton<LanguageManager>.Instance.GetFont();

        viewPresenter.SetGeneralViewByIsBestSolution(isBestSolution);
        viewPresenter.SetUsedTimeByIsBestSolution(isBestSolution, usedTime);
        viewPresenter.SetBottomBtnGroup(isBestSolution);
        
        AddOrUpdateLabelToKeyDict(viewPresenter.missionCompletedTitleText, "MISSION_COMPLETED");
        AddOrUpdateLabelToKeyDict(viewPresenter.viewSolutionBtnText, "ARBOARDGAME_VIEW_SOLUTION");
        AddOrUpdateLabelToKeyDict(viewPresenter.timeUsedTxt, "CS_TIME_USED");

        // The headline is resolved immediately with GetWord and handed to the animation coroutine,
        // instead of going through the label dictionaries.
        var animatedText = "";

        if (isBestSolution)
        {
            animatedText = Singleton<LanguageManager>.Instance.GetWord("ARBOARDGAME_ENDGAMEPANEL_CONGRATULATION");

            // With the best solution, both counts use the target colour unconditionally. The
            // singular word is chosen only for exactly 1, so 0 uses the plural form.
            AddOrUpdateLabelToKeyDict(viewPresenter.collectedCrystalCountText, "CS_COLLECTED_CRYSTAL",
                new[] {TEXT_COLOR_CODE_BEST_SOLUTION, "" + collectedCrystalCnt,
                    collectedCrystalCnt == 1 ? Singleton<LanguageManager>.Instance.GetWord("CRYSTAL_SINGULAR") : Singleton<LanguageManager>.Instance.GetWord("CRYSTAL_PLURAL")});

            AddOrUpdateLabelToKeyDict(viewPresenter.commandCountText, "CS_USED_COMMAND",
                new string[] {TEXT_COLOR_CODE_BEST_SOLUTION, "" + usedCmdsCnt,
                    usedCmdsCnt == 1 ? Singleton<LanguageManager>.Instance.GetWord("COMMAND_SINGULAR") : Singleton<LanguageManager>.Instance.GetWord("COMMAND_PLURAL")});
        }
        else
        {
            // For example, bestCmdsCnt 5 gives the parameters "5" and the plural command word.
            animatedText = Singleton<LanguageManager>.Instance.GetWord("CS_NOT_BEST_SOLUTION", new string[] {
                "" + bestCmdsCnt, bestCmdsCnt == 1 ? Singleton<LanguageManager>.Instance.GetWord("COMMAND_SINGULAR") : Singleton<LanguageManager>.Instance.GetWord("COMMAND_PLURAL")});
            
            AddOrUpdateLabelToKeyDict(viewPresenter.collectedCrystalCountText, "CS_COLLECTED_CRYSTAL",
                new[] {
                    collectedCrystalCnt == totalCrystalCnt ? TEXT_COLOR_CODE_BEST_SOLUTION : TEXT_COLOR_CODE_NOT_BEST_SOLUTION
                    , "" + collectedCrystalCnt,
                    collectedCrystalCnt == 1 ? Singleton<LanguageManager>.Instance.GetWord("CRYSTAL_SINGULAR") : Singleton<LanguageManager>.Instance.GetWord("CRYSTAL_PLURAL")});

            AddOrUpdateLabelToKeyDict(viewPresenter.commandCountText, "CS_USED_COMMAND",
                new string[] {usedCmdsCnt == bestCmdsCnt ? TEXT_COLOR_CODE_BEST_SOLUTION : TEXT_COLOR_CODE_NOT_BEST_SOLUTION, "" + usedCmdsCnt,
                    usedCmdsCnt == 1 ? Singleton<LanguageManager>.Instance.GetWord("COMMAND_SINGULAR") : Singleton<LanguageManager>.Instance.GetWord("COMMAND_PLURAL")});
        }

        viewPresenter.uniqueIdText.text = "# " + GameDataCtx.SelectedCreativeSpaceQuestionUniqueId;

        Singleton<LanguageManager>.Instance.SetWord(labelToKeyDict, labelToParamsDict);

        viewPresenter.blackBackgroundMaskObj.SetActive(true);
        
        // Unity cannot start a coroutine on an inactive object, so the panel is activated before
        // the animated text flow begins.
        base.gameObject.SetActive(true);
        StartCoroutine(viewPresenter.SetShowAnimatedTextFlow(isBestSolution, animatedText));
    }

    #endregion


    #region On Button Click

    /// <summary>
    /// The parameters are built locally and not added to the persistent dictionaries. The result
    /// panel hides while the background mask stays on behind the solution view.
    /// </summary>
    public void OnViewSolutionBtnClick()
    {
        var descriptionText = Singleton<LanguageManager>.Instance.GetWord(bestCmdsCnt == 1 ? "COMMAND_SINGULAR" : "COMMAND_PLURAL");
        string[] descriptionTextParams = {""+bestCmdsCnt, descriptionText};
        var finalTextDict = new Dictionary<Text, string>
            {
                {viewPresenter.viewSolutionTitleText, "ARBOARDGAME_VIEW_SOLUTION"},
                {viewPresenter.viewSolutionDescriptionText, "CS_VIEW_SOLN_DESC"},
                {viewPresenter.viewBtnText, "ARBOARDGAME_VIEW_SOLUTION_BUTTON"}            
            };
        var finalParamsDict = new Dictionary<Text, string[]>
        {
            {viewPresenter.viewSolutionDescriptionText, descriptionTextParams}
        };
            
        Singleton<LanguageManager>.Instance.SetWord(finalTextDict, finalParamsDict);
        
        gameObject.SetActive(false);
        viewPresenter.viewSolutionObj.SetActive(true);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnHomeBtnClick()
    {
        // The panel and mask are hidden before the callback runs, so the callback may reopen them.
        gameObject.SetActive(false);
        viewPresenter.blackBackgroundMaskObj.SetActive(false);
        onHomeBtnClickAction?.Invoke();
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnReplayBtnClick()
    {
        gameObject.SetActive(false);
        viewPresenter.blackBackgroundMaskObj.SetActive(false);
        onReplayBtnClickAction?.Invoke();
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    /// <summary>
    /// This returns to the result panel and leaves the background mask active.
    /// </summary>
    public void OnViewSolutionCloseBtnClick()
    {
        viewPresenter.viewSolutionObj.SetActive(false);
        gameObject.SetActive(true);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnViewSolutionViewBtnClick()
    {
        // This closes both panels and the mask before handing control to the view action.
        viewPresenter.viewSolutionObj.SetActive(false);
        gameObject.SetActive(false);
        viewPresenter.blackBackgroundMaskObj.SetActive(false);
        onViewBtnClickAction?.Invoke();
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
    #endregion
}
