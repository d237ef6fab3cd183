/*
 * Fills the result panel for a finished classroom collaboration game. It formats the time used,
 * shows one player head per player, and localises the titles, inserting the player count and the
 * capitalised difficulty into the play mode title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ClassroomCollaborationResultPanelBehaviour : MonoBehaviour {
	public Text resultTitleText;
	public Text playModeTitleText;
	public Text missionSuccessTitleText;
	public Text timeUsedTitleText;
	public Text usedTimeText;
	public GameObject[] playerHeadObjArr;

	public void Init(ClassroomCollabQuestionSelectionPanelManager.PlayMode playMode, ClassroomCollabQuestionSelectionPanelManager.Difficulty difficulty, float timeUsedSeconds) {
		// Minutes then zero-padded whole seconds, e.g. 125.6 gives 2' 05" and 59.7 gives 0' 59".
		usedTimeText.text = Mathf.FloorToInt(timeUsedSeconds / 60).ToString() + "\' " + Mathf.FloorToInt(timeUsedSeconds % 60).ToString("00") + "\"";

		for (int i = 0; i < playerHeadObjArr.Length; i++) {
			// A head is shown when its index is below the player count; TwoPlayers (2) shows heads
			// 0 and 1 and hides the others.
			playerHeadObjArr[i].SetActive(i < (int)playMode);
		}

		Dictionary<Text, string> normalWordDict = new Dictionary<Text, string>() {
			{ resultTitleText, "RESULT" },
			{ playModeTitleText, "CS_COLLAB_INTRO_PLAYMODE_TITLE" },
			{ missionSuccessTitleText, "MISSION_SUCCESS" },
			{ timeUsedTitleText, "CS_TIME_USED"}
		};

		string playModeStr = ((int)playMode).ToString();
		string difficultyStr = difficulty.ToString();
		// Capitalises only the first letter, so "intermediate" becomes "Intermediate".
		difficultyStr = difficultyStr.First().ToString().ToUpper() + difficultyStr.Substring(1);
		// The play mode title gets two replacement values in order: the player count, then the
		// difficulty.
		Dictionary<Text, string[]> replaceWordDict = new Dictionary<Text, string[]>() {
			{ playModeTitleText, new string[2] { playModeStr, difficultyStr} }
		};
		Singleton<LanguageManager>.Instance.SetWord(normalWordDict, replaceWordDict);
		
	}
}
