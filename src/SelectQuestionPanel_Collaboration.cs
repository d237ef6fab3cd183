/*
 * Mission panel for a two-player collaboration mission. It shows a finished look once any star is
 * recorded, a locked look that depends on the account and the program, and localized title and
 * mission-number labels. Its completion checks always return false, so the base class never counts
 * it as completed or perfect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SelectQuestionPanel_Collaboration : SelectQuestionPanelBase
{
    public Image panelImage;
    public Sprite panelFinishedSprite;
    public Sprite panelLockedSprite;
    public GameObject tickImageObject;
    public Text upperText, lowertext;

    protected override bool GetIsCollaborationQuestion() { return true; }

    /// <summary>
    /// The locked sprite is set after the finished one, so it overrides the finished look when both
    /// apply. Locking only happens for accounts that are not full-version: in Explorer when that
    /// program is not currently valid, or when FullVersion or LearningKit is selected.
    /// </summary>
    protected override void SetUI()
    {
        if (noOfStarsCollected > 0)
        {
            panelImage.sprite = panelFinishedSprite;
            tickImageObject.SetActive(true);
        }
        if (Singleton<AccountManager>.Instance.IsFullVersionAccount == false)
        {
            if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
            {
                if (Singleton<AccountManager>.Instance.GetIsProgramCurrentlyValid(LCEnum.ProgramType.Explorer))
                {
                    // do nothing
                }
                else
                {
                    panelImage.sprite = panelLockedSprite;
                }
            }
            else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion
                || Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
            {
                panelImage.sprite = panelLockedSprite;
            }
        }

        Dictionary<Text, string> textDict = new Dictionary<Text, string>();
        textDict.Add(upperText, "EXPLORER_PROGRAM_COLLABORATION_PLAYER_TITLE");
        textDict.Add(lowertext, "EXPLORER_PROGRAM_COLLABORATION_MISSION_NAME");

        Dictionary<Text, string[]> argsDict = new Dictionary<Text, string[]>();
        argsDict.Add(upperText, new string[] { "2" }); //hardcoded as collaboration = 2 players
        // The mission number comes from the panel's position among its siblings. The third child
        // (sibling index 2) shows 3, so reordering the panels renumbers them.
        argsDict.Add(lowertext, new string[] { (transform.GetSiblingIndex() + 1).ToString() });
        LanguageManager.instance.SetWord(textDict, argsDict);
    }

    protected override void Selected(bool isQuestionUnlocked) { }
    protected override bool CheckIsCompleted() { return false; }

    protected override bool CheckIsPerfectlyCompleted() { return false; }
}
