/*
 * Drives the end-of-mission result panel, choosing which buttons, time row and animation show from
 * whether the player's solution was the best one. It also types out the verdict and its
 * description letter by letter. SetShowAnimatedTextFlow records each label's full text in
 * TextAndFullStringDict, types the labels one after another and only then reveals the animation.
 * If the panel is disabled mid-flow, ForceCompleteShowPanelAnim writes the full strings straight
 * into the labels and clears the dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CSResultPanelViewPresenter : MonoBehaviour
{
    public GameObject blackBackgroundMaskObj;

    [Header("Text Labels")]
    public Text missionCompletedTitleText;
    public Text viewSolutionBtnText;
    public Text solutionTypeText;
    public Text solutionTypeDescriptionText;
    public Text uniqueIdText;
    public Text collectedCrystalCountText;
    public Text commandCountText;
    public Text timeUsedTxt;
    public Text timeUsedTimeTxt;

    [Header("Animations")]
    public GameObject animObj_Perfect;
    public GameObject animObj_Wrong;

    [Header("Buttons and Layout Group")]
    public Button viewSolutionBtn;
    public HorizontalLayoutGroup bottomBtnsLayoutGroup;
    public GameObject btnParent_HomeBlue;
    public GameObject btnParent_ReplayBlue;
    public GameObject btnParent_ReplayWhite;
    public GameObject btnParent_HomeWhite;

    public GameObject commandDetailObj;
    public GameObject stepDetailObj;
    public GameObject timeUsedObj;

    [Header("View Solution Dialogue")]
    public GameObject viewSolutionObj;
    public Text viewSolutionTitleText;
    public Text viewSolutionDescriptionText;
    public Text viewBtnText;

    /// <summary>
    /// Maps each label being typed to its full text so an interrupted flow can be finished at once;
    /// filled by SetShowAnimatedTextFlow and emptied by ForceCompleteShowPanelAnim.
    /// </summary>
    private Dictionary<Text, string> TextAndFullStringDict = new Dictionary<Text, string>();

    private const float FIRST_TIME_SHOW_DELAY = 0.2f;

    private void OnDisable()
    {
        ForceCompleteShowPanelAnim();
    }

    public void SetGeneralViewByIsBestSolution(bool isBestSolution)
    {
        viewSolutionBtn.gameObject.SetActive(!isBestSolution);
    }

    public void SetUsedTimeByIsBestSolution(bool isBestSolution, int usedTime)
    {
        timeUsedObj.SetActive(isBestSolution);
        timeUsedTimeTxt.text = CSQuestionDetails.GetTimeSpendFormatedString(usedTime);
    }

    public void HideAllAnimNoticeObject()
    {
        animObj_Wrong.SetActive(false);
        animObj_Perfect.SetActive(false);
    }

    public void ShowAnimObjectByIsBestSolution(bool isBestSolution)
    {
        animObj_Wrong.SetActive(!isBestSolution);
        animObj_Perfect.SetActive(isBestSolution);
    }

    public void SetBottomBtnGroup(bool isBestSolution)
    {
        // The layout group is off while buttons are toggled and reordered, and is turned back on
        // at the end so it lays out the final arrangement.
        bottomBtnsLayoutGroup.enabled = false;

        if (isBestSolution)
        {
            btnParent_HomeBlue.SetActive(false);
            btnParent_ReplayWhite.SetActive(false);

            btnParent_ReplayBlue.SetActive(true);
            btnParent_HomeWhite.SetActive(true);

            // Best solution puts blue Replay at sibling index 1 and white Home at 2; otherwise
            // blue Home goes to 0 and white Replay to 1.
            btnParent_ReplayBlue.transform.SetSiblingIndex(1);
            btnParent_HomeWhite.transform.SetSiblingIndex(2);
        }
        else
        {
            btnParent_HomeWhite.SetActive(false);
            btnParent_ReplayBlue.SetActive(false);

            btnParent_HomeBlue.SetActive(true);
            btnParent_ReplayWhite.SetActive(true);

            btnParent_HomeBlue.transform.SetSiblingIndex(0);
            btnParent_ReplayWhite.transform.SetSiblingIndex(1);
        }

        bottomBtnsLayoutGroup.enabled = true;
    }

    public IEnumerator SetShowAnimatedTextFlow(bool isBestSolution, string solutionTypeDescStr)
    {
        var solutionTypeStr = Singleton<LanguageManager>.Instance.GetWord((isBestSolution) ? "ARBOARDGAME_ENDGAMEPANEL_PERFECT" : "ARBOARDGAME_ENDGAMEPANEL_CAN_DO_BETTER", null, false);

        // Add throws on an existing key, so this flow must not start again until OnDisable has
        // cleared the dictionary.
        TextAndFullStringDict.Add(solutionTypeText, solutionTypeStr);
        TextAndFullStringDict.Add(solutionTypeDescriptionText, solutionTypeDescStr);

        StartCoroutine(ShowTypingText(solutionTypeText, solutionTypeStr));
        // Polls every typewriter delay until the label holds the whole string, so the description
        // starts only after the title has finished typing.
        while (!solutionTypeText.text.Contains(solutionTypeStr))
        {
            yield return new WaitForSeconds(GameDataConstant.typeWriterDelay);
        }

        StartCoroutine(ShowTypingText(solutionTypeDescriptionText, solutionTypeDescStr));
        while (!solutionTypeDescriptionText.text.Contains(solutionTypeDescStr))
        {
            yield return new WaitForSeconds(GameDataConstant.typeWriterDelay);
        }

        ShowAnimObjectByIsBestSolution(isBestSolution);
    }

    private IEnumerator ShowTypingText(Text targetText, string fullText)
    {
        if (string.IsNullOrEmpty(fullText))
        {
            targetText.text = "";
            yield break;
        }

        yield return new WaitForSeconds(FIRST_TIME_SHOW_DELAY);

        string subString = "";
        // The bound is inclusive so the last pass shows the full text: for a seven-letter word the
        // label is set eight times, from empty to complete, each followed by one typewriter delay
        // after the initial 0.2 s pause.
        for (int i = 0; i <= fullText.Length; i++)
        {
            subString = fullText.Substring(0, i);
            targetText.text = subString;

            yield return new WaitForSeconds(GameDataConstant.typeWriterDelay);
        }
    }

    private void ForceCompleteShowPanelAnim()
    {
        // Any label still being typed is snapped to its full string.
        foreach (KeyValuePair<Text, string> item in TextAndFullStringDict)
        {
            item.Key.text = item.Value;
        }
        ShowAnimObjectByIsBestSolution(false);
        TextAndFullStringDict.Clear();
    }
}
