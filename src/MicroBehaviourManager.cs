using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;


/// <summary>
/// Every logging entry point funnels through the private AddLog overloads, so the gating in AddLog
/// applies to all public methods here. The values a public method passes must line up, index by
/// index, with the casts in the matching case of ConstructContentNodeDetails.
/// </summary>
public class MicroBehaviourManager : PLLogAnalyticsBase<MicroBehaviourManager>
{
	/// <summary>
	/// Each value selects one case in ConstructContentNodeDetails and one category through
	/// MicroBehaviourAPINotation.GetCategoryMappingStr. A new value needs a case there, or its
	/// record is written with an empty content node.
	/// </summary>
	public enum LogType
	{
		ViewSplash,
		ClickLogin,
		ClickLoginGoBtn,
		ClickLoginCrossBtn,
		ViewLoginError,
		ClickPlayWithFriends,
		ClickSetting,
		ClickSettingMusic,
		ClickSettingSound,
		ClickSettingLanguage,
		ClickSettingLogout,
		ClickSettingCrossBtn,
		SelectProgramType,
		ClickLevelList,
		SelectLevel,
		SelectStage,
		SelectQuestion,
		PlayQuestion,
		CancelSelectQuestion,
		
		/// <summary>
		/// Every value from AcceptedDragCommand through StartEndGame is listed in
		/// InGameLogTypeList, so AddLog discards these outside single-player play.
		/// </summary>
		AcceptedDragCommand,
		RejectedDragCommand,
		LoopIfSpecialTarget,
		LoopDetails,
		IfDetails,
		SwitchPanel,
		ResetPanel,
		GeneralAction,
		StartEndGame,

		/// <summary>
		/// The five result-panel values are also in InGameLogTypeList and are dropped in the same
		/// way when GameDataCtx.isSinglePlayer is false.
		/// </summary>
		ViewResultPanel,
		ResultPanelDifficulty,
		ResultPanelMainMenuBtn,
		ResultPanelRestartBtn,
		ResultPanelNextBtn,

		/// <summary>
		/// Tutorial and the two full-version values are not in InGameLogTypeList, so they are
		/// logged in both single-player and other sessions.
		/// </summary>
		Tutorial,
		ClickGetFullVersionBtn,
		SelectGetFullVersionUpsellPopup,
	}
	/// <summary>
	/// LogTypes that AddLog ignores whenever GameDataCtx.isSinglePlayer is false. It is checked
	/// with List.Contains, a linear scan of these 14 entries on each call that gets past the
	/// analytics check.
	/// </summary>
	private static readonly List<LogType> InGameLogTypeList = new List<LogType>()
	{
		LogType.AcceptedDragCommand,
		LogType.RejectedDragCommand,
		LogType.LoopIfSpecialTarget,
		LogType.LoopDetails,
		LogType.IfDetails,
		LogType.SwitchPanel,
		LogType.ResetPanel,
		LogType.GeneralAction,
		LogType.StartEndGame,
		LogType.ViewResultPanel,
		LogType.ResultPanelDifficulty,
		LogType.ResultPanelMainMenuBtn,
		LogType.ResultPanelRestartBtn,
		LogType.ResultPanelNextBtn,
	};
	
	/// <summary>
	/// Tells the base class which kind of log this manager produces; every record built here is
	/// tagged MicroBehaviour.
	/// </summary>
	protected override PLLogAnalyticsDetails.LogType GetLogType()
	{
		return PLLogAnalyticsDetails.LogType.MicroBehaviour;
	}

	/// <summary>
	/// Passes true as isLogToAnalytics, so the splash view also becomes an analytics event. The
	/// other types that do so are ViewLoginError, ViewResultPanel, ResultPanelDifficulty and
	/// Tutorial.
	/// </summary>
	public void AddViewSplashLog()
	{
		AddLog(LogType.ViewSplash, true, false);
	}
	public void AddClickLoginLog()
	{
		AddLog(LogType.ClickLogin, false, false);
	}
	/// <summary>
	/// programType is boxed as the only extra value and read back at index 0 as LCEnum.ProgramType.
	/// It is used only to choose the action text.
	/// </summary>
	public void AddSelectLCProgramTypeLog(LCEnum.ProgramType programType)
	{
		AddLog(LogType.SelectProgramType, false, false, programType);
	}
	public void AddClickLCLevelListLog(LCEnum.ProgramType programType)
	{
		AddLog(LogType.ClickLevelList, false, false, programType);
	}
	public void AddClickPlayWithFriendsLog()
	{
		AddLog(LogType.ClickPlayWithFriends, false, false);
	}
	public void AddClickSettingLog()
	{
		AddLog(LogType.ClickSetting, false, false);
	}
	public void AddClickSettingMusicLog()
	{
		AddLog(LogType.ClickSettingMusic, false, false);
	}
	public void AddClickSettingSoundLog()
	{
		AddLog(LogType.ClickSettingSound, false, false);
	}
	public void AddClickSettingLanguageLog()
	{
		AddLog(LogType.ClickSettingLanguage, false, false);
	}
	public void AddClickSettingLogoutLog()
	{
		AddLog(LogType.ClickSettingLogout, false, false);
	}
	public void AddClickSettingCrossBtnLog()
	{
		AddLog(LogType.ClickSettingCrossBtn, false, false);
	}
	public void AddClickLoginGoBtnLog()
	{
		AddLog(LogType.ClickLoginGoBtn, false, false);
	}
	public void AddClickLoginCrossBtnLog()
	{
		AddLog(LogType.ClickLoginCrossBtn, false, false);
	}
	public void AddViewLoginErrorLog()
	{
		AddLog(LogType.ViewLoginError, true, false);
	}
	/// <summary>
	/// Argument order (bool, ProgramType, int, string) must match the casts in the SelectLevel
	/// case. Unboxing to a different type at any index throws InvalidCastException while the record
	/// is being built.
	/// </summary>
	public void AddSelectLCLevelLog(bool isManuallySelect, LCEnum.ProgramType programType, int levelId, string levelName)
	{
		AddLog(LogType.SelectLevel, false, false, isManuallySelect, programType, levelId, levelName);
	}
	/// <summary>
	/// Five values in the order bool, int, string, int, string. isManuallySelect decides between
	/// the Click and Default action strings.
	/// </summary>
	public void AddSelectStageLog(bool isManuallySelect, int levelId, string levelName, int stageId, string stageName)
	{
		AddLog(LogType.SelectStage, false, false, isManuallySelect, levelId, levelName, stageId, stageName);
	}
	/// <summary>
	/// The six-value layout (level id and name, stage id and name, question id and name) is shared
	/// by the three question methods and the five result-panel methods. Ids go into separate keys,
	/// and names only go into the action text.
	/// </summary>
	public void AddSelectQuestionLog(int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddLog(LogType.SelectQuestion, false, false, levelId, levelName, stageId, stageName, questionId, questionName);
	}
	public void AddPlayQuestionLog(int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddLog(LogType.PlayQuestion, false, false, levelId, levelName, stageId, stageName, questionId, questionName);
	}
	public void AddCancelSelectQuestionLog(int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddLog(LogType.CancelSelectQuestion, false, false, levelId, levelName, stageId, stageName, questionId, questionName);
	}
	
	/// <summary>
	/// Result-panel logs are in-game types, so nothing is recorded unless the session is
	/// single-player. This one and the difficulty log also raise an analytics event.
	/// </summary>
	public void AddViewResultPanelLog(int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddLog(LogType.ViewResultPanel, true, false, levelId, levelName, stageId, stageName, questionId, questionName);
	}
	public void AddClickResultPanelDifficultyLog(int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddLog(LogType.ResultPanelDifficulty, true, false, levelId, levelName, stageId, stageName, questionId, questionName);
	}
	public void AddClickResultPanelMainMenuLog(int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddLog(LogType.ResultPanelMainMenuBtn, false, false, levelId, levelName, stageId, stageName, questionId, questionName);
	}
	public void AddClickResultPanelRestartBtnLog(int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddLog(LogType.ResultPanelRestartBtn, false, false, levelId, levelName, stageId, stageName, questionId, questionName);
	}
	public void AddClickResultPanelNextBtnLog(int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddLog(LogType.ResultPanelNextBtn, false, false, levelId, levelName, stageId, stageName, questionId, questionName);
	}
	
	

	public void AddClickGetFullVersionBtnLog()
	{
		AddLog(LogType.ClickGetFullVersionBtn, false, false);
	}
	/// <summary>
	/// popupNo is passed unchanged to the notation class to build the action text. isManuallySelect
	/// picks Click or Default, so an automatic popup is reported as a Default action.
	/// </summary>
	public void AddSelectGetFullVersionUpsellPopupLog(bool isManuallySelect, int popupNo)
	{
		AddLog(LogType.SelectGetFullVersionUpsellPopup, false, false, isManuallySelect, popupNo);
	}

	
	
	
	
	
	/// <summary>
	/// isNeedInGameDetailsLog here is sent as the first params value, not as AddLog's own flag,
	/// which stays false. The root node is therefore created without in-game details, and the
	/// tutorial helper adds the ids itself from AccountManager when this value is true.
	/// </summary>
	public void AddTutorialLog(MicroBehaviourEnum.Tutorial tutorialType, bool isNeedInGameDetailsLog = true)
	{
		AddLog(LogType.Tutorial, true, false, isNeedInGameDetailsLog, tutorialType);
	}

	/// <summary>
	/// Accepted-drag overload. Every in-game method passes true for isNeedInGameDetailsLog when the
	/// root node is created, and it supplies all three panel answers so the record holds a snapshot
	/// of main, F1 and F2.
	/// </summary>
	public void AddDragCommandLog(bool isGetCommand, CommandDetails.CommandActions commandAction, MicroBehaviourEnum.Panel acceptedPanel, int acceptedCommandOrder, CommandManagerDetails.EntireAnswerJSON entireAnswer_Main, CommandManagerDetails.EntireAnswerJSON entireAnswer_F1, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		AddLog(LogType.AcceptedDragCommand, false, true, isGetCommand, commandAction, acceptedPanel, acceptedCommandOrder, entireAnswer_Main, entireAnswer_F1, entireAnswer_F2);
	}
	/// <summary>
	/// Rejected-drag overload, picked by its longer parameter list. It adds a reason and a second
	/// panel/order pair, and these shift the answer snapshots to indices 7 to 9.
	/// </summary>
	public void AddDragCommandLog(bool isGetCommand, CommandDetails.CommandActions commandAction, MicroBehaviourEnum.RejectedReason rejectedReason, MicroBehaviourEnum.Panel acceptedPanel, int acceptedCommandOrder, MicroBehaviourEnum.Panel rejectedPanel, int rejectedCommandOrder, CommandManagerDetails.EntireAnswerJSON entireAnswer_Main, CommandManagerDetails.EntireAnswerJSON entireAnswer_F1, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		AddLog(LogType.RejectedDragCommand, false, true, isGetCommand, commandAction, rejectedReason, acceptedPanel, acceptedCommandOrder, rejectedPanel, rejectedCommandOrder, entireAnswer_Main, entireAnswer_F1, entireAnswer_F2);
	}
	/// <summary>
	/// The three AddLoopIfSpecialLog overloads differ only in the type of their first parameter. A
	/// SpecialTarget maps to LoopIfSpecialTarget, a LoopTypeEnum to LoopDetails and an IfTypeEnum
	/// to IfDetails.
	/// </summary>
	public void AddLoopIfSpecialLog(MicroBehaviourEnum.SpecialTarget specialTarget, MicroBehaviourEnum.Panel panel, int commandOrder, CommandManagerDetails.EntireAnswerJSON entireAnswer_Main, CommandManagerDetails.EntireAnswerJSON entireAnswer_F1, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		AddLog(LogType.LoopIfSpecialTarget, false, true, specialTarget, panel, commandOrder, entireAnswer_Main, entireAnswer_F1, entireAnswer_F2);
	}
	public void AddLoopIfSpecialLog(CommandDetails.LoopTypeEnum setLoopDetails, MicroBehaviourEnum.Panel panel, int commandOrder, CommandManagerDetails.EntireAnswerJSON entireAnswer_Main, CommandManagerDetails.EntireAnswerJSON entireAnswer_F1, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		AddLog(LogType.LoopDetails, false, true, setLoopDetails, panel, commandOrder, entireAnswer_Main, entireAnswer_F1, entireAnswer_F2);
	}
	public void AddLoopIfSpecialLog(CommandDetails.IfTypeEnum setIfDetails, MicroBehaviourEnum.Panel panel, int commandOrder, CommandManagerDetails.EntireAnswerJSON entireAnswer_Main, CommandManagerDetails.EntireAnswerJSON entireAnswer_F1, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		AddLog(LogType.IfDetails, false, true, setIfDetails, panel, commandOrder, entireAnswer_Main, entireAnswer_F1, entireAnswer_F2);
	}
	/// <summary>
	/// Only the destination panel is recorded. No command lists are attached to panel switches.
	/// </summary>
	public void AddSwitchPanelLog(MicroBehaviourEnum.Panel switchToPanel)
	{
		AddLog(LogType.SwitchPanel, false, true, switchToPanel);
	}
	public void AddResetPanelLog(CommandManagerDetails.EntireAnswerJSON entireAnswer_Main, CommandManagerDetails.EntireAnswerJSON entireAnswer_F1, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		AddLog(LogType.ResetPanel, false, true, entireAnswer_Main, entireAnswer_F1, entireAnswer_F2);
	}
	/// <summary>
	/// The caller supplies the InGameActionType directly, and it is written as the action with no
	/// other keys.
	/// </summary>
	public void AddGeneralActionLog(MicroBehaviourEnum.InGameActionType actionType)
	{
		AddLog(LogType.GeneralAction, false, true, actionType);
	}
	/// <summary>
	/// startEndStatus is written as the action through the StartEndStatus overload of
	/// AddActionToNode, followed by the three panel snapshots.
	/// </summary>
	public void AddStartEndGameLog(MicroBehaviourEnum.StartEndStatus startEndStatus, CommandManagerDetails.EntireAnswerJSON entireAnswer_Main, CommandManagerDetails.EntireAnswerJSON entireAnswer_F1, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		AddLog(LogType.StartEndGame, false, true, startEndStatus, entireAnswer_Main, entireAnswer_F1, entireAnswer_F2);
	}

	/// <summary>
	/// Turns the untyped params array back into typed arguments by position. Each case unboxes with
	/// an exact-type cast, so a wrong order or type from a public method fails here at runtime and
	/// not at compile time. Too few values throws IndexOutOfRangeException.
	/// </summary>
	private void ConstructContentNodeDetails(JSONNode jsonNode, LogType logType, params object[] additionalInfo)
	{
		switch (logType)
		{
			case LogType.ViewSplash:
				ConstructViewSplashNodeDetails(jsonNode);
				break;
			case LogType.ClickLogin:
				ConstructClickLoginNodeDetails(jsonNode);
				break;
			case LogType.SelectProgramType:
				// SelectProgramType and ClickLevelList both read a single LCEnum.ProgramType at
				// index 0.
				ConstructSelectProgramTypeNodeDetails(jsonNode, (LCEnum.ProgramType)additionalInfo[0]);
				break;
			case LogType.ClickLevelList:
				ConstructClickLevelListNodeDetails(jsonNode, (LCEnum.ProgramType)additionalInfo[0]);
				break;
			case LogType.ClickPlayWithFriends:
				ConstructClickPlayWithFriendsNodeDetails(jsonNode);
				break;
			case LogType.ClickSetting:
				ConstructClickSettingNodeDetails(jsonNode);
				break;
			case LogType.ClickSettingMusic:
				ConstructClickSettingMusicNodeDetails(jsonNode);
				break;
			case LogType.ClickSettingSound:
				ConstructClickSettingSoundNodeDetails(jsonNode);
				break;
			case LogType.ClickSettingLanguage:
				ConstructClickSettingLanguageNodeDetails(jsonNode);
				break;
			case LogType.ClickSettingLogout:
				ConstructClickSettingLogoutNodeDetails(jsonNode);
				break;
			case LogType.ClickSettingCrossBtn:
				ConstructClickSettingCrossBtnNodeDetails(jsonNode);
				break;
			case LogType.ClickLoginGoBtn:
				ConstructClickLoginGoBtnNodeDetails(jsonNode);
				break;
			case LogType.ClickLoginCrossBtn:
				ConstructClickLoginCrossBtnNodeDetails(jsonNode);
				break;
			case LogType.ViewLoginError:
				ConstructViewLoginErrorNodeDetails(jsonNode);
				break;
			case LogType.SelectLevel:
				// Layout is [0] isManuallySelect, [1] programType, [2] levelId, [3] levelName,
				// matching AddSelectLCLevelLog.
				ConstructSelectLevelNodeDetails(jsonNode, (bool)additionalInfo[0], (LCEnum.ProgramType)additionalInfo[1], (int)additionalInfo[2], (string)additionalInfo[3]);
				break;
			case LogType.SelectStage:
				// Layout is [0] isManuallySelect, [1] levelId, [2] levelName, [3] stageId, [4]
				// stageName.
				ConstructSelectStageNodeDetails(jsonNode, (bool)additionalInfo[0], (int)additionalInfo[1], (string)additionalInfo[2], (int)additionalInfo[3], (string)additionalInfo[4]);
				break;
			case LogType.SelectQuestion:
				ConstructSelectQuestionNodeDetails(jsonNode, (int)additionalInfo[0], (string)additionalInfo[1], (int)additionalInfo[2], (string)additionalInfo[3],
					(int)additionalInfo[4], (string)additionalInfo[5]);
				break;
			case LogType.PlayQuestion:
				ConstructPlayQuestionNodeDetails(jsonNode, (int)additionalInfo[0], (string)additionalInfo[1], (int)additionalInfo[2], (string)additionalInfo[3],
					(int)additionalInfo[4], (string)additionalInfo[5]);
				break;
			case LogType.CancelSelectQuestion:
				ConstructCancelSelectQuestionNodeDetails(jsonNode, (int)additionalInfo[0], (string)additionalInfo[1], (int)additionalInfo[2], (string)additionalInfo[3],
					(int)additionalInfo[4], (string)additionalInfo[5]);
				break;
			
			case LogType.AcceptedDragCommand:
				// Seven values: [0] isGetCommand, [1] command, [2] accepted panel, [3] accepted
				// order, [4] to [6] main, F1 and F2 answers.
				ConstructAcceptedDragCommandNodeDetails(jsonNode, (bool)additionalInfo[0], (CommandDetails.CommandActions)additionalInfo[1], (MicroBehaviourEnum.Panel)additionalInfo[2], (int)additionalInfo[3], (CommandManagerDetails.EntireAnswerJSON)additionalInfo[4],
					(CommandManagerDetails.EntireAnswerJSON)additionalInfo[5], (CommandManagerDetails.EntireAnswerJSON)additionalInfo[6]);
				break;
			case LogType.RejectedDragCommand:
				// Ten values: [0] isGetCommand, [1] command, [2] reason, [3] and [4] accepted
				// panel and order, [5] and [6] rejected panel and order, [7] to [9] answers.
				ConstructRejectedDragCommandNodeDetails(jsonNode, (bool)additionalInfo[0], (CommandDetails.CommandActions)additionalInfo[1], (MicroBehaviourEnum.RejectedReason)additionalInfo[2], (MicroBehaviourEnum.Panel)additionalInfo[3], (int)additionalInfo[4], (MicroBehaviourEnum.Panel)additionalInfo[5], (int)additionalInfo[6],
					(CommandManagerDetails.EntireAnswerJSON)additionalInfo[7], (CommandManagerDetails.EntireAnswerJSON)additionalInfo[8], (CommandManagerDetails.EntireAnswerJSON)additionalInfo[9]);
				break;
			case LogType.LoopIfSpecialTarget:
				// The three loop/if cases share one layout: [0] target, [1] panel, [2] order, [3]
				// to [5] answers. Only the type cast at index 0 differs.
				ConstructLoopIfSpecialTargetNodeDetails(jsonNode, (MicroBehaviourEnum.SpecialTarget)additionalInfo[0], (MicroBehaviourEnum.Panel)additionalInfo[1], (int)additionalInfo[2], 
					(CommandManagerDetails.EntireAnswerJSON)additionalInfo[3], (CommandManagerDetails.EntireAnswerJSON)additionalInfo[4], (CommandManagerDetails.EntireAnswerJSON)additionalInfo[5]);
				break;
			case LogType.LoopDetails:
				ConstructLoopDetailsNodeDetails(jsonNode, (CommandDetails.LoopTypeEnum)additionalInfo[0], (MicroBehaviourEnum.Panel)additionalInfo[1], (int)additionalInfo[2], 
					(CommandManagerDetails.EntireAnswerJSON)additionalInfo[3], (CommandManagerDetails.EntireAnswerJSON)additionalInfo[4], (CommandManagerDetails.EntireAnswerJSON)additionalInfo[5]);
				break;
			case LogType.IfDetails:
				ConstructIfDetailsNodeDetails(jsonNode, (CommandDetails.IfTypeEnum)additionalInfo[0], (MicroBehaviourEnum.Panel)additionalInfo[1], (int)additionalInfo[2], 
					(CommandManagerDetails.EntireAnswerJSON)additionalInfo[3], (CommandManagerDetails.EntireAnswerJSON)additionalInfo[4], (CommandManagerDetails.EntireAnswerJSON)additionalInfo[5]);
				break;
			case LogType.SwitchPanel:
				ConstructSwitchPanelNodeDetails(jsonNode, (MicroBehaviourEnum.Panel)additionalInfo[0]);
				break;
			case LogType.ResetPanel:
				ConstructResetPanelNodeDetails(jsonNode, 
					(CommandManagerDetails.EntireAnswerJSON)additionalInfo[0], (CommandManagerDetails.EntireAnswerJSON)additionalInfo[1], (CommandManagerDetails.EntireAnswerJSON)additionalInfo[2]);
				break;
			case LogType.GeneralAction:
				ConstructGeneralActionNodeDetails(jsonNode, (MicroBehaviourEnum.InGameActionType)additionalInfo[0]);
				break;
			case LogType.StartEndGame:
				ConstructStartEndGameNodeDetails(jsonNode, (MicroBehaviourEnum.StartEndStatus)additionalInfo[0],
					(CommandManagerDetails.EntireAnswerJSON)additionalInfo[1], (CommandManagerDetails.EntireAnswerJSON)additionalInfo[2], (CommandManagerDetails.EntireAnswerJSON)additionalInfo[3]);
				break;
			
			
			case LogType.ViewResultPanel:
				ConstructViewResultPanelNodeDetails(jsonNode, (int)additionalInfo[0], (string)additionalInfo[1], (int)additionalInfo[2], (string)additionalInfo[3], (int)additionalInfo[4], (string)additionalInfo[5]);
				break;
			case LogType.ResultPanelDifficulty:
				ConstructClickResultPanelDifficultyNodeDetails(jsonNode, (int)additionalInfo[0], (string)additionalInfo[1], (int)additionalInfo[2], (string)additionalInfo[3], (int)additionalInfo[4], (string)additionalInfo[5]);
				break;
			case LogType.ResultPanelMainMenuBtn:
				ConstructClickResultPanelMainMenuBtnNodeDetails(jsonNode, (int)additionalInfo[0], (string)additionalInfo[1], (int)additionalInfo[2], (string)additionalInfo[3], (int)additionalInfo[4], (string)additionalInfo[5]);
				break;
			case LogType.ResultPanelRestartBtn:
				ConstructClickResultPanelRestartBtnNodeDetails(jsonNode, (int)additionalInfo[0], (string)additionalInfo[1], (int)additionalInfo[2], (string)additionalInfo[3], (int)additionalInfo[4], (string)additionalInfo[5]);
				break;
			case LogType.ResultPanelNextBtn:
				ConstructClickResultPanelNextBtnNodeDetails(jsonNode, (int)additionalInfo[0], (string)additionalInfo[1], (int)additionalInfo[2], (string)additionalInfo[3], (int)additionalInfo[4], (string)additionalInfo[5]);
				break;
			
			
			case LogType.Tutorial:
				// Index 0 is the in-game-details flag from AddTutorialLog and index 1 is the
				// tutorial enum, the reverse of the public parameter order.
				ConstructTutorialNodeDetails(jsonNode, (bool)additionalInfo[0], (MicroBehaviourEnum.Tutorial)additionalInfo[1]);
				break;
			case LogType.ClickGetFullVersionBtn:
				ConstructClickGetFullVersionBtnNodeDetails(jsonNode);
				break;
			case LogType.SelectGetFullVersionUpsellPopup:
				ConstructSelectGetFullVersionUpsellPopupNodeDetails(jsonNode, (bool)additionalInfo[0], (int)additionalInfo[1]);
				break;
			// Unknown types write nothing into the content node. AddLog still forwards the root
			// node, so such a record has no action keys.
			default:
				break;
		}
	}
	
	/// <summary>
	/// The fixed-text helpers from here to the login error helper write an action (Default for
	/// views, Click for clicks) and a literal action_text string, and nothing else.
	/// </summary>
	private void ConstructViewSplashNodeDetails(JSONNode contentNode)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Default);
		AddActionTextToNode(contentNode, "00_splash");
	}
	private void ConstructClickLoginNodeDetails(JSONNode contentNode)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, "01_login_view");
	}
	/// <summary>
	/// The action text comes from MicroBehaviourAPINotation, so different program types produce
	/// different text under the same Click action.
	/// </summary>
	private void ConstructSelectProgramTypeNodeDetails(JSONNode contentNode, LCEnum.ProgramType programType)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, MicroBehaviourAPINotation.GetSelectProgramTypeActionText(programType));
	}
	private void ConstructClickLevelListNodeDetails(JSONNode contentNode, LCEnum.ProgramType programType)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, MicroBehaviourAPINotation.GetClickLevelListActionText(programType));
	}
	private void ConstructClickPlayWithFriendsNodeDetails(JSONNode contentNode)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, "02_playground");
	}
	private void ConstructClickSettingNodeDetails(JSONNode contentNode)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, "02_setting");
	}
	private void ConstructClickSettingMusicNodeDetails(JSONNode contentNode)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, "02_setting_music");
	}
	private void ConstructClickSettingSoundNodeDetails(JSONNode contentNode)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, "02_setting_sound");
	}
	private void ConstructClickSettingLanguageNodeDetails(JSONNode contentNode)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, "02_setting_language");
	}
	private void ConstructClickSettingLogoutNodeDetails(JSONNode contentNode)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, "02_setting_logout");
	}
	private void ConstructClickSettingCrossBtnNodeDetails(JSONNode contentNode)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, "02_setting_close");
	}
	private void ConstructClickLoginGoBtnNodeDetails(JSONNode contentNode)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, "01_login_go");
	}
	private void ConstructClickLoginCrossBtnNodeDetails(JSONNode contentNode)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, "01_login_close");
	}
	private void ConstructViewLoginErrorNodeDetails(JSONNode contentNode)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Default);
		AddActionTextToNode(contentNode, "01_login_error");
	}
	/// <summary>
	/// Result-panel helpers put the three names into the action text and the three ids into their
	/// own keys. Viewing uses Default, while the button helpers below use Click, which later
	/// decides the analytics event type.
	/// </summary>
	private void ConstructViewResultPanelNodeDetails(JSONNode contentNode, int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Default);
		AddActionTextToNode(contentNode, MicroBehaviourAPINotation.GetViewResultPanelActionText(levelName, stageName, questionName));
		AddLevelIdToNode(contentNode, levelId);
		AddStageIdToNode(contentNode, stageId);
		AddQuestionIdToNode(contentNode, questionId);
	}
	private void ConstructClickResultPanelDifficultyNodeDetails(JSONNode contentNode, int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, MicroBehaviourAPINotation.GetResultPanelDifficultyActionText(levelName, stageName, questionName));
		AddLevelIdToNode(contentNode, levelId);
		AddStageIdToNode(contentNode, stageId);
		AddQuestionIdToNode(contentNode, questionId);
	}
	private void ConstructClickResultPanelMainMenuBtnNodeDetails(JSONNode contentNode, int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, MicroBehaviourAPINotation.GetResultPanelMainMenuBtnActionText(levelName, stageName, questionName));
		AddLevelIdToNode(contentNode, levelId);
		AddStageIdToNode(contentNode, stageId);
		AddQuestionIdToNode(contentNode, questionId);
	}
	private void ConstructClickResultPanelRestartBtnNodeDetails(JSONNode contentNode, int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, MicroBehaviourAPINotation.GetResultPanelRestartBtnActionText(levelName, stageName, questionName));
		AddLevelIdToNode(contentNode, levelId);
		AddStageIdToNode(contentNode, stageId);
		AddQuestionIdToNode(contentNode, questionId);
	}
	private void ConstructClickResultPanelNextBtnNodeDetails(JSONNode contentNode, int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, MicroBehaviourAPINotation.GetResultPanelNextBtnActionText(levelName, stageName, questionName));
		AddLevelIdToNode(contentNode, levelId);
		AddStageIdToNode(contentNode, stageId);
		AddQuestionIdToNode(contentNode, questionId);
	}
	
	/// <summary>
	/// Ids come from AccountManager and not from the caller. ChosenLevelId is written as the level
	/// id, ChosenChapterId as the stage id, and ChosenStageId as the question id.
	/// </summary>
	private void ConstructTutorialNodeDetails(JSONNode contentNode, bool isNeedInGameDetailsLog, MicroBehaviourEnum.Tutorial tutorialEnum)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, MicroBehaviourAPINotation.GetTutorialStr(tutorialEnum));
		if (isNeedInGameDetailsLog)
		{
			AddLevelIdToNode(contentNode, AccountManager.instance.ChosenLevelId);
			AddStageIdToNode(contentNode, AccountManager.instance.ChosenChapterId);
			AddQuestionIdToNode(contentNode, AccountManager.instance.ChosenStageId);
		}
	}

	/// <summary>
	/// programType and levelName only feed the action text. Only the level id gets a key of its
	/// own, so no stage or question ids are written for this type.
	/// </summary>
	private void ConstructSelectLevelNodeDetails(JSONNode contentNode, bool isManuallySelect, LCEnum.ProgramType programType, int levelId, string levelName)
	{
		if (isManuallySelect)
		{
			AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		}
		else 
		{
			AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Default);
		}
		AddActionTextToNode(contentNode, MicroBehaviourAPINotation.GetSelectLevelActionText(programType, levelName));
		AddLevelIdToNode(contentNode, levelId);
	}
	/// <summary>
	/// Like level selection, but it writes both the level id and the stage id, and the text is
	/// built from the two names.
	/// </summary>
	private void ConstructSelectStageNodeDetails(JSONNode contentNode, bool isManuallySelect, int levelId, string levelName, int stageId, string stageName)
	{
		if (isManuallySelect)
		{
			AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		}
		else 
		{
			AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Default);
		}
		AddActionTextToNode(contentNode, MicroBehaviourAPINotation.GetSelectStageActionText(levelName, stageName));
		AddLevelIdToNode(contentNode, levelId);
		AddStageIdToNode(contentNode, stageId);
	}
	/// <summary>
	/// The select, play and cancel question helpers have the same shape. They differ only in which
	/// notation method builds the action text.
	/// </summary>
	private void ConstructSelectQuestionNodeDetails(JSONNode contentNode, int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, MicroBehaviourAPINotation.GetSelectQuestionActionText(levelName, stageName, questionName));
		AddLevelIdToNode(contentNode, levelId);
		AddStageIdToNode(contentNode, stageId);
		AddQuestionIdToNode(contentNode, questionId);
	}
	private void ConstructPlayQuestionNodeDetails(JSONNode contentNode, int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, MicroBehaviourAPINotation.GetPlayQuestionActionText(levelName, stageName, questionName));
		AddLevelIdToNode(contentNode, levelId);
		AddStageIdToNode(contentNode, stageId);
		AddQuestionIdToNode(contentNode, questionId);
	}
	private void ConstructCancelSelectQuestionNodeDetails(JSONNode contentNode, int levelId, string levelName, int stageId, string stageName, int questionId, string questionName)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, MicroBehaviourAPINotation.GetCancelSelectQuestionActionText(levelName, stageName, questionName));
		AddLevelIdToNode(contentNode, levelId);
		AddStageIdToNode(contentNode, stageId);
		AddQuestionIdToNode(contentNode, questionId);
	}
	
	
	/// <summary>
	/// The action is GetCommand or PutCommand, and rej is always written as RejectedReason.None so
	/// accepted and rejected records share the rej key. ac_order is only written when the accepted
	/// panel is not Main, so main-panel records have no ac_order key.
	/// </summary>
	private void ConstructAcceptedDragCommandNodeDetails(JSONNode contentNode, bool isGetCommand,
		CommandDetails.CommandActions commandAction, MicroBehaviourEnum.Panel acceptedPanel,
		int acceptedCommandOrder, CommandManagerDetails.EntireAnswerJSON entireAnswer_Main,
		CommandManagerDetails.EntireAnswerJSON entireAnswer_F1, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		if (isGetCommand) 
		{
			AddActionToNode(contentNode, MicroBehaviourEnum.InGameActionType.GetCommand);
		}
		else 
		{
			AddActionToNode(contentNode, MicroBehaviourEnum.InGameActionType.PutCommand);
		}
		AddCommandToNode(contentNode, commandAction);
		AddRejectedReasonToNode(contentNode, MicroBehaviourEnum.RejectedReason.None);
		AddAcceptedLocationToNode(contentNode, acceptedPanel);
		if (acceptedPanel != MicroBehaviourEnum.Panel.Main) 
		{
			AddAcceptedOrderToNode(contentNode, acceptedCommandOrder);
		}
		AddMainPanelCommandListToNode(contentNode, entireAnswer_Main);
		AddFunction1PanelCommandListToNode(contentNode, entireAnswer_F1);
		AddFunction2PanelCommandListToNode(contentNode, entireAnswer_F2);
	}
	/// <summary>
	/// Both location pairs follow the same Main rule. For example, accepted Function1 order 3 and
	/// rejected Main order 5 give ac_loc, ac_order=3 and rej_loc, with no rej_order key.
	/// </summary>
	private void ConstructRejectedDragCommandNodeDetails(JSONNode contentNode, bool isGetCommand,
		CommandDetails.CommandActions commandAction, MicroBehaviourEnum.RejectedReason rejectedReason, 
		MicroBehaviourEnum.Panel acceptedPanel, int acceptedCommandOrder,
		MicroBehaviourEnum.Panel rejectedPanel, int rejectedCommandOrder,
		CommandManagerDetails.EntireAnswerJSON entireAnswer_Main, CommandManagerDetails.EntireAnswerJSON entireAnswer_F1, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		if (isGetCommand) 
		{
			AddActionToNode(contentNode, MicroBehaviourEnum.InGameActionType.GetCommand);
		}
		else 
		{
			AddActionToNode(contentNode, MicroBehaviourEnum.InGameActionType.PutCommand);
		}
		AddCommandToNode(contentNode, commandAction);
		AddRejectedReasonToNode(contentNode, rejectedReason);
		AddAcceptedLocationToNode(contentNode, acceptedPanel);
		if (acceptedPanel != MicroBehaviourEnum.Panel.Main) 
		{
			AddAcceptedOrderToNode(contentNode, acceptedCommandOrder);
		}
		AddRejectedLocationToNode(contentNode, rejectedPanel);
		if (rejectedPanel != MicroBehaviourEnum.Panel.Main) 
		{
			AddRejectedOrderToNode(contentNode, rejectedCommandOrder);
		}
		AddMainPanelCommandListToNode(contentNode, entireAnswer_Main);
		AddFunction1PanelCommandListToNode(contentNode, entireAnswer_F1);
		AddFunction2PanelCommandListToNode(contentNode, entireAnswer_F2);
	}
	private void ConstructLoopIfSpecialTargetNodeDetails(JSONNode contentNode, 
		MicroBehaviourEnum.SpecialTarget specialTarget, MicroBehaviourEnum.Panel panel, int commandOrder,
		CommandManagerDetails.EntireAnswerJSON entireAnswer_Main, CommandManagerDetails.EntireAnswerJSON entireAnswer_F1, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		// Opening either list (OpenLoopList or OpenIfList) is logged as OpenLoopIf, and every
		// other SpecialTarget is logged as SelectLoopIf.
		if (specialTarget == MicroBehaviourEnum.SpecialTarget.OpenLoopList || specialTarget == MicroBehaviourEnum.SpecialTarget.OpenIfList) 
		{
			AddActionToNode(contentNode, MicroBehaviourEnum.InGameActionType.OpenLoopIf);
		}
		else 
		{
			AddActionToNode(contentNode, MicroBehaviourEnum.InGameActionType.SelectLoopIf);
		}
		AddTargetToNode(contentNode, specialTarget);
		AddLocationToNode(contentNode, panel);
		AddOrderToNode(contentNode, commandOrder);
		AddMainPanelCommandListToNode(contentNode, entireAnswer_Main);
		AddFunction1PanelCommandListToNode(contentNode, entireAnswer_F1);
		AddFunction2PanelCommandListToNode(contentNode, entireAnswer_F2);
	}
	/// <summary>
	/// Choosing a loop type is always logged as SelectLoopIf, with the loop type as target through
	/// the LoopTypeEnum overload of AddTargetToNode.
	/// </summary>
	private void ConstructLoopDetailsNodeDetails(JSONNode contentNode, 
		CommandDetails.LoopTypeEnum setLoopDetails, MicroBehaviourEnum.Panel panel, int commandOrder,
		CommandManagerDetails.EntireAnswerJSON entireAnswer_Main, CommandManagerDetails.EntireAnswerJSON entireAnswer_F1, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.InGameActionType.SelectLoopIf);
		AddTargetToNode(contentNode, setLoopDetails);
		AddLocationToNode(contentNode, panel);
		AddOrderToNode(contentNode, commandOrder);
		AddMainPanelCommandListToNode(contentNode, entireAnswer_Main);
		AddFunction1PanelCommandListToNode(contentNode, entireAnswer_F1);
		AddFunction2PanelCommandListToNode(contentNode, entireAnswer_F2);
	}
	/// <summary>
	/// Same as the loop version, but the IfTypeEnum overload of AddTargetToNode picks the target
	/// text.
	/// </summary>
	private void ConstructIfDetailsNodeDetails(JSONNode contentNode, 
		CommandDetails.IfTypeEnum setIfDetails, MicroBehaviourEnum.Panel panel, int commandOrder,
		CommandManagerDetails.EntireAnswerJSON entireAnswer_Main, CommandManagerDetails.EntireAnswerJSON entireAnswer_F1, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.InGameActionType.SelectLoopIf);
		AddTargetToNode(contentNode, setIfDetails);
		AddLocationToNode(contentNode, panel);
		AddOrderToNode(contentNode, commandOrder);
		AddMainPanelCommandListToNode(contentNode, entireAnswer_Main);
		AddFunction1PanelCommandListToNode(contentNode, entireAnswer_F1);
		AddFunction2PanelCommandListToNode(contentNode, entireAnswer_F2);
	}
	/// <summary>
	/// Writes only the action. A panel value other than Main, Function1 or Function2 logs a warning
	/// and returns with the content node left empty.
	/// </summary>
	private void ConstructSwitchPanelNodeDetails(JSONNode contentNode, MicroBehaviourEnum.Panel switchToPanel)
	{
		// The initial value is needed for definite assignment. Every listed panel overwrites it,
		// and the default case returns before it is used.
		MicroBehaviourEnum.InGameActionType actionType = MicroBehaviourEnum.InGameActionType.SwitchToMain;
		switch (switchToPanel)
		{
			case MicroBehaviourEnum.Panel.Main:
				actionType = MicroBehaviourEnum.InGameActionType.SwitchToMain;
				break;
			case MicroBehaviourEnum.Panel.Function1:
				actionType = MicroBehaviourEnum.InGameActionType.SwitchToF1;
				break;
			case MicroBehaviourEnum.Panel.Function2:
				actionType = MicroBehaviourEnum.InGameActionType.SwitchToF2;
				break;
			default:
				Debug.LogWarning("Should not do to default case. Return.");
				return ;
		}
		AddActionToNode(contentNode, actionType);
	}
	private void ConstructResetPanelNodeDetails(JSONNode contentNode, 
		CommandManagerDetails.EntireAnswerJSON entireAnswer_Main, CommandManagerDetails.EntireAnswerJSON entireAnswer_F1, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.InGameActionType.Reset);
		AddMainPanelCommandListToNode(contentNode, entireAnswer_Main);
		AddFunction1PanelCommandListToNode(contentNode, entireAnswer_F1);
		AddFunction2PanelCommandListToNode(contentNode, entireAnswer_F2);
	}
	private void ConstructGeneralActionNodeDetails(JSONNode contentNode, MicroBehaviourEnum.InGameActionType actionType)
	{
		AddActionToNode(contentNode, actionType);
	}
	/// <summary>
	/// The action string comes from the StartEndStatus notation, not from InGameActionType,
	/// followed by the three panel snapshots.
	/// </summary>
	private void ConstructStartEndGameNodeDetails(JSONNode contentNode, MicroBehaviourEnum.StartEndStatus startEndStatus, 
		CommandManagerDetails.EntireAnswerJSON entireAnswer_Main, CommandManagerDetails.EntireAnswerJSON entireAnswer_F1, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		AddActionToNode(contentNode, startEndStatus);
		AddMainPanelCommandListToNode(contentNode, entireAnswer_Main);
		AddFunction1PanelCommandListToNode(contentNode, entireAnswer_F1);
		AddFunction2PanelCommandListToNode(contentNode, entireAnswer_F2);
	}
	
	
	/// <summary>
	/// Fixed Click action with a literal action_text. This type is not in InGameLogTypeList and
	/// does not raise an analytics event.
	/// </summary>
	private void ConstructClickGetFullVersionBtnNodeDetails(JSONNode contentNode)
	{
		AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		AddActionTextToNode(contentNode, "visit_CGApp_GetFullVersion");
	}
	private void ConstructSelectGetFullVersionUpsellPopupNodeDetails(JSONNode contentNode, bool isManuallySelect, int popupNo)
	{
		if (isManuallySelect)
		{
			AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Click);
		}
		else 
		{
			AddActionToNode(contentNode, MicroBehaviourEnum.GeneralActionType.Default);
		}
		AddActionTextToNode(contentNode, MicroBehaviourAPINotation.GetSelectGetFullVersionUpsellPopupActionText(popupNo));
	}

	/// <summary>
	/// The three AddActionToNode overloads all write the same "action" key from different enums.
	/// Calling more than one on a node keeps only the last value.
	/// </summary>
	private void AddActionToNode(JSONNode jsonNode, MicroBehaviourEnum.GeneralActionType actionType)
	{
		jsonNode["action"] = MicroBehaviourAPINotation.GetGeneralActionTypeStr(actionType);
	}
	private void AddActionToNode(JSONNode jsonNode, MicroBehaviourEnum.InGameActionType actionType)
	{
		jsonNode["action"] = MicroBehaviourAPINotation.GetInGameActionTypeStr(actionType);
	}
	private void AddActionToNode(JSONNode jsonNode, MicroBehaviourEnum.StartEndStatus startEndStatus)
	{
		jsonNode["action"] = MicroBehaviourAPINotation.GetStartEndStatusStr(startEndStatus);
	}
	private void AddActionTextToNode(JSONNode jsonNode, string actionText)
	{
		jsonNode["action_text"] = actionText;
	}
	private void AddCommandToNode(JSONNode jsonNode, CommandDetails.CommandActions commandAction)
	{
		jsonNode["cmd"] = MicroBehaviourAPINotation.GetCommandActionStr(commandAction);
	}
	/// <summary>
	/// rej is stored as a JSON number through AsInt, using whatever integer the notation class maps
	/// the reason to.
	/// </summary>
	private void AddRejectedReasonToNode(JSONNode jsonNode, MicroBehaviourEnum.RejectedReason rejectedReason)
	{
		jsonNode["rej"].AsInt = MicroBehaviourAPINotation.GetRejectedReasonInt(rejectedReason);
	}
	private void AddAcceptedLocationToNode(JSONNode jsonNode, MicroBehaviourEnum.Panel panel)
	{
		jsonNode["ac_loc"] = MicroBehaviourAPINotation.GetPanelStr(panel);
	}
	/// <summary>
	/// The order keys ac_order, rej_order and order are written as numbers. The other keys here are
	/// strings from the notation class.
	/// </summary>
	private void AddAcceptedOrderToNode(JSONNode jsonNode, int acceptedOrder)
	{
		jsonNode["ac_order"].AsInt = acceptedOrder;
	}
	private void AddRejectedLocationToNode(JSONNode jsonNode, MicroBehaviourEnum.Panel panel)
	{
		jsonNode["rej_loc"] = MicroBehaviourAPINotation.GetPanelStr(panel);
	}
	private void AddRejectedOrderToNode(JSONNode jsonNode, int rejetcedOrder)
	{
		jsonNode["rej_order"].AsInt = rejetcedOrder;
	}
	private void AddLocationToNode(JSONNode jsonNode, MicroBehaviourEnum.Panel panel)
	{
		jsonNode["loc"] = MicroBehaviourAPINotation.GetPanelStr(panel);
	}
	private void AddOrderToNode(JSONNode jsonNode, int order)
	{
		jsonNode["order"].AsInt = order;
	}
	/// <summary>
	/// current_M, current_F1 and current_F2 hold comma-separated command lists. A null answer
	/// object gives an empty string, so the key is always present.
	/// </summary>
	private void AddMainPanelCommandListToNode(JSONNode jsonNode, CommandManagerDetails.EntireAnswerJSON entireAnswer_Main)
	{
		jsonNode["current_M"] = ConstructCommandListString(entireAnswer_Main);
	}
	private void AddFunction1PanelCommandListToNode(JSONNode jsonNode, CommandManagerDetails.EntireAnswerJSON entireAnswer_F1)
	{
		jsonNode["current_F1"] = ConstructCommandListString(entireAnswer_F1);
	}
	private void AddFunction2PanelCommandListToNode(JSONNode jsonNode, CommandManagerDetails.EntireAnswerJSON entireAnswer_F2)
	{
		jsonNode["current_F2"] = ConstructCommandListString(entireAnswer_F2);
	}
	/// <summary>
	/// The three AddTargetToNode overloads all write "target". The loop and if versions share
	/// GetLoopIfDetailsStr, and SpecialTarget uses its own notation method.
	/// </summary>
	private void AddTargetToNode(JSONNode jsonNode, CommandDetails.LoopTypeEnum loopDetails)
	{
		jsonNode["target"] = MicroBehaviourAPINotation.GetLoopIfDetailsStr(loopDetails);
	}
	private void AddTargetToNode(JSONNode jsonNode, CommandDetails.IfTypeEnum ifDetails)
	{
		jsonNode["target"] = MicroBehaviourAPINotation.GetLoopIfDetailsStr(ifDetails);
	}
	private void AddTargetToNode(JSONNode jsonNode, MicroBehaviourEnum.SpecialTarget specialTarget)
	{
		jsonNode["target"] = MicroBehaviourAPINotation.GetSpecialTargetStr(specialTarget);
	}
	/// <summary>
	/// Top-level flattening. It returns "" for null, otherwise joins the answer list and removes
	/// one trailing comma. For a list [X, Loop(child [Y])] with notation strings x, y, L-open and
	/// L-close, it builds "x,L-open,y,L-close," and returns "x,L-open,y,L-close".
	/// </summary>
	private string ConstructCommandListString(CommandManagerDetails.EntireAnswerJSON entireAnswer)
	{
		if (entireAnswer == null) 
		{
			return "";
		}
		string str = ConstructCommandListString(entireAnswer.answer);
		// Only the single final comma is removed. Commas after inner items stay as separators, and
		// an empty list returns "" unchanged.
		if (str.EndsWith(","))
		{
			str = str.Substring(0, (str.Length-1));
		}
		return str;
	}
	/// <summary>
	/// Returns "" for a null or empty list, otherwise appends each item's text in order. Every
	/// item's text ends with a comma, so the result keeps a trailing comma that only the outer
	/// overload trims.
	/// </summary>
	private string ConstructCommandListString(List<CommandManagerDetails.AnswerJSON> answerJSONList)
	{
		if (answerJSONList == null || answerJSONList.Count == 0) 
		{
			return "";
		}
		string str = "";
		foreach (var answerJSON in answerJSONList)
		{
			str += ConstructCommandListString(answerJSON);
		}
		return str;
	}
	/// <summary>
	/// Flattens one command. Loop and If commands are wrapped in an opening and a closing name
	/// (GetLoopIfFullNameStr with false and then true) around their children, which recurse to any
	/// depth. All other commands become their action string followed by a comma.
	/// </summary>
	private string ConstructCommandListString(CommandManagerDetails.AnswerJSON answerJSON)
	{
		string str = "";
		CommandDetails.CommandActions command = answerJSON.GetCommandActions();
		if (command == CommandDetails.CommandActions.Loop)
		{
			var loopTypeEnum = answerJSON.GetLoopTypeEnum();
			str = MicroBehaviourAPINotation.GetLoopIfFullNameStr(false, loopTypeEnum) + ",";
			// A null or empty child list adds nothing, so an empty loop becomes just its opening
			// and closing names next to each other.
			str += ConstructCommandListString(answerJSON.child);
			str += MicroBehaviourAPINotation.GetLoopIfFullNameStr(true, loopTypeEnum) + ",";
		}
		else if (command == CommandDetails.CommandActions.If)
		{
			var ifTypeEnum = answerJSON.GetIfTypeEnum();
			str = MicroBehaviourAPINotation.GetLoopIfFullNameStr(false, ifTypeEnum) + ",";
			str += ConstructCommandListString(answerJSON.child);
			str += MicroBehaviourAPINotation.GetLoopIfFullNameStr(true, ifTypeEnum) + ",";
		}
		else 
		{
			str = MicroBehaviourAPINotation.GetCommandActionStr(command) + ",";
		}
		return str;
	}

	/// <summary>
	/// The gates run in a fixed order. Analytics type None skips everything, and then in-game types
	/// are skipped outside single-player play. Both checks come before any node is created, so a
	/// skipped call builds nothing.
	/// </summary>
	private void AddLog(LogType logType, bool isLogToAnalytics, bool isNeedInGameDetailsLog, params object[] additionalInfo)
	{
		if (GameConfig.AnalyticsType == GameConfigEnum.AnalyticsType.None) 
		{
			return ;
		}
		else if (!GameDataCtx.isSinglePlayer && InGameLogTypeList.Contains(logType)) 
		{
			return ;
		}
		
		// isNeedInGameDetailsLog is only passed to CreateTrackerJSONRootNode. The content node is
		// then taken from that root, so all helper writes land inside the record that is forwarded
		// below.
		var trackerJSONNode = CreateTrackerJSONRootNode(isNeedInGameDetailsLog);
		var contentNode = GetContentNodeFromRootNode(trackerJSONNode);
		ConstructContentNodeDetails(contentNode, logType, additionalInfo);

		// Only the finished root node continues on. The params array is not used after the content
		// node is filled.
		AddLog(trackerJSONNode, logType, isLogToAnalytics);
	}
	/// <summary>
	/// The analytics event is raised before the string log, and only when flagged. Every record
	/// that gets past the gates in the other overload goes to AddLogAndCheckToSendLogsToServer,
	/// serialized with ToString.
	/// </summary>
	private void AddLog(JSONNode trackerJSONNode, LogType logType, bool isLogToAnalytics)
	{
		if (isLogToAnalytics) 
		{
			AddToAnalytics(trackerJSONNode, logType);
		}
		AddLogAndCheckToSendLogsToServer(trackerJSONNode.ToString());
	}
	
	/// <summary>
	/// Reads back the "action" and "action_text" values already written into the content node, so
	/// it must run after ConstructContentNodeDetails. The event type is TouchUp only when the
	/// action equals the Click string, and Unknown otherwise; for example, a splash view (Default)
	/// gives Unknown and a tutorial step (Click) gives TouchUp.
	/// </summary>
	private void AddToAnalytics(JSONNode trackerJSONNode, LogType logType)
	{
		var logEventTypes = PLLog.TouchEventType.TouchEventTypeUnknown;
		string actionNodeAndParamStr = (string)trackerJSONNode["content"]["action"];
		if (MicroBehaviourAPINotation.GetGeneralActionTypeStr(MicroBehaviourEnum.GeneralActionType.Click) == actionNodeAndParamStr) 
		{
			logEventTypes = PLLog.TouchEventType.TouchEventTypeTouchUp;
		}
		// The category comes from the LogType mapping and is sent as its ToString text, while the
		// analytics label is the action_text of the record.
		var microBehaviourCategoryEnum = MicroBehaviourAPINotation.GetCategoryMappingStr(logType);
		Singleton<PLLogManager>.instance.LogGoogleAnalytics(
			logEventTypes,
			microBehaviourCategoryEnum.ToString(),
			(string)trackerJSONNode["content"]["action_text"]);
	}
}
