/*
 * Localizes the fixed captions of the chapter-select menu and textbook slide once in Start,
 * through a single SetWord call on the language manager.
 */
using Dallatix;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InteractiveLessonsUIManager : MonoBehaviour
{
    [Header("Select Chapter Menu")]
    [SerializeField] public Text lessonTitleTxt;
    [SerializeField] public Text lessonDescTxt;

    [Header("Text Book Slide")]
    [SerializeField] public Text exitBtnTxt;
    [SerializeField] public Text playMissionBtnTxt;
    [SerializeField] public Text selectAMissionTxt;

    void Start()
    {
        InitText();
    }

    private void InitText()
    {
        Dictionary<Text, string> labelToKeyDict = new Dictionary<Text, string>();

        labelToKeyDict.Add(lessonTitleTxt, "IL_LESSON");
        labelToKeyDict.Add(lessonDescTxt, "IL_LESSON_DESC");
        labelToKeyDict.Add(exitBtnTxt, "EXIT");
        labelToKeyDict.Add(playMissionBtnTxt, "IL_PLAY_MISISON");
        labelToKeyDict.Add(selectAMissionTxt, "IL_SELECT_A_MISSION");

        // All five labels go in one call with no placeholder parameters.
        Singleton<LanguageManager>.Instance.SetWord(labelToKeyDict, null, false);
    }
}
