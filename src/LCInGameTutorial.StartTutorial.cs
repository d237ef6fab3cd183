/*
 * Picks and starts the in-game tutorial for the current stage, using the game mode, the chosen
 * stage id and, for some stages, the selected program type. StartTutorial first calls
 * ResetTutorialFastForwardSpeed, which sets animation speed for a few stages. It then runs one
 * stage branch that sets localized panel text, opens the tutorial panel and toggles helper objects
 * such as the arrow, background dim, hand and swipe animations. When that branch picked a tutorial
 * enum value, the start is logged through MicroBehaviourManager. SetTutorialHand separately shows
 * hand or run-button prompts for a few Learning Center stages, reading per-stage progress kept in
 * the class's state fields. Both public methods return at once when GameDataCtx.isShowTutorial is
 * false.
 */
using UnityEngine;
using Engine.AssetBundleSystem;
using Engine.AssetBundleSystem.UI;
using UnityEngine.UI;


public partial class LCInGameTutorial : MonoBehaviour
{
	/// <summary>
	/// Runs at most one branch: the first matching stage id in the current game mode. A stage id
	/// with no branch, or a mode other than LearningCenter or MERS, opens no panel and logs
	/// nothing. The speed reset is called before the mode check, but it only acts on its own short
	/// list of stages.
	/// </summary>
	public void StartTutorial()
	{
		// This gate comes before any side effect, so with tutorials turned off neither the
		// animation speed, the panel nor the flow flag is touched.
		if(GameDataCtx.isShowTutorial == false)
			return;

		//ResetAnimationSpeed
		ResetTutorialFastForwardSpeed();

		// Both values are read once and shared by every branch below. The stage id selects the
		// branch, and the program type selects which tutorial enum gets logged.
		int stageId = AccountManager.Instance.ChosenStageId;
		LCEnum.ProgramType programType = AccountManager.Instance.LCSelectedProgramType;

		// Stays None unless a branch assigns it, and None skips the log call at the end. In
		// branches that choose by program type, a program type matching neither option also leaves
		// it None, while the panel still opens.
		MicroBehaviourEnum.Tutorial tutorialType = MicroBehaviourEnum.Tutorial.None;


		// Learning Center mode covers two kinds of id. For 289 to 293, the program type picks an E
		// or HOC enum. For paired ids such as 50/363, it picks a FullVersion or LearningKit enum.
		if(GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
		{
			// Cleared for every Learning Center start. Branches that call SetTutorialFlowCompleted
			// then mark the flow finished in the same call, and the others leave it false. The
			// MERS branch never touches this flag.
			isTutorialFlowCompleted = false;

			// Explorer and HourOfCode share one text key here; only the logged enum differs by
			// program type.
			if(stageId == 289 || stageId == 289)
			{
				if(programType == LCEnum.ProgramType.Explorer)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_E0101_Tip1;
				else if(programType == LCEnum.ProgramType.HourOfCode)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip1;
				
				// This branch changes neither the arrow nor the background dim, so the panel opens
				// over whatever state those are already in.
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_01_01_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 290 || stageId == 290)
			{
				if(programType == LCEnum.ProgramType.Explorer)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_E0102_Tip1;
				else if(programType == LCEnum.ProgramType.HourOfCode)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_HOC0102_Tip1;

				// The arrow is turned on and the dim removed before the panel opens. The same pair
				// recurs in many later branches, in either order.
				SetTutorialArrowIsActive(true);
				RemoveTutorialBackgroundDim();
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_01_02_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 291 || stageId == 291)
			{
				if(programType == LCEnum.ProgramType.Explorer)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_E0103_Tip1;
				else if(programType == LCEnum.ProgramType.HourOfCode)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_HOC0103_Tip1;

				SetTutorialArrowIsActive(true);
				RemoveTutorialBackgroundDim();
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_01_03_1"));
				TutorialManager.instance.OpenTutorialPanel();
				// The flow is marked complete in the same call that opens the first tip, so
				// isTutorialFlowCompleted ends true for this stage.
				SetTutorialFlowCompleted();
			}

			else if(stageId == 293 || stageId == 293)
			{
				if(programType == LCEnum.ProgramType.Explorer)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_E0105_Tip1;
				else if(programType == LCEnum.ProgramType.HourOfCode)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_HOC0105_Tip1;

				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_01_05_1"));
				TutorialManager.instance.OpenTutorialPanel();
				SetTutorialFlowCompleted();
			}

			else if(stageId == 299)
			{
				// Stages 299 and 302 assign one fixed enum whatever the program type is.
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_E0201_Tip1;

				RemoveTutorialBackgroundDim();
				SetTutorialArrowIsActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_02_01_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 302)
			{
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_E0204_Tip1;

				RemoveTutorialBackgroundDim();
				SetTutorialArrowIsActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_E_02_04_1"));
				TutorialManager.instance.OpenTutorialPanel();
				SetTutorialFlowCompleted();
			}

			else if(stageId == 50 || stageId == 363)
			{
				// Paired ids share one branch, and the enum follows the program type, not which id
				// matched. For example, stageId 363 with FullVersion logs InGame_10101_Tip01, and
				// stageId 50 with LearningKit logs InGame_LK0101_Tip01.
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_10101_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK0101_Tip01;
				
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGEONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 86 || stageId == 364)
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_10102_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK0102_Tip01;

				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETWO"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 87 || stageId == 365)
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_10103_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK0103_Tip01;

				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETHREE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 88 || stageId == 366)
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_10104_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK0104_Tip01;

				// Stage ids 88 and 366 are also in ResetTutorialFastForwardSpeed's Learning Center
				// list, so the animation speed is already at level 1 when this panel opens.
				SetTutorialArrowIsActive(true);
				RemoveTutorialBackgroundDim();
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_01_04_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 1 || stageId == 383)
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_10301_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK0301_Tip01;
				
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_03_01_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}


			else if(stageId == 51 || stageId == 391)
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_10401_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK0309_Tip01;

				// For this pair LearningKit logs InGame_LK0309_Tip01, while FullVersion logs
				// InGame_10401_Tip01.
				SetTutorialArrowIsActive(true);
				RemoveTutorialBackgroundDim();
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_04_01_1"));
				TutorialManager.instance.OpenTutorialPanel();
				SetTutorialFlowCompleted();
			}

			else if(stageId == 6 || stageId == 418)
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_10501_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK0501_Tip01;
				
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_05_01_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 98 || stageId == 421)
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_10504_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK0504_Tip01;
				
				RemoveTutorialBackgroundDim();
				SetTutorialArrowIsActive(true);
				// The same text key is used for MERS stage 107.
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETWENTYSEVEN_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
				SetTutorialFlowCompleted();
			}

			else if(stageId == 10)
			{
				// Stage 10 has no paired id, so the enum is fixed and the program type is ignored.
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_10702_Tip01;

				RemoveTutorialBackgroundDim();
				SetTutorialArrowIsActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_07_02_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 11)
			{
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_10703_Tip01;

				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETWENTYONE_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 360)
			{
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_10801_Tip01;

				SetTutorialArrowIsActive(true);
				RemoveTutorialBackgroundDim();
				// Same text key as the 182/495 branch and MERS stage 182.
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGETWENTYEIGHT_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 81)
			{
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_10803_Tip01;

				RemoveTutorialBackgroundDim();
				// A separate hand object is shown here instead of the arrow. The 184/497 branch
				// and MERS stage 184 turn on the same object.
				levelTwoStageNineHandObject.SetActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_08_03_1"));
				TutorialManager.instance.OpenTutorialPanel();
				SetTutorialFlowCompleted();
			}

			else if(stageId == 67)
			{
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_10807_Tip01;

				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_08_07_1"));
				TutorialManager.instance.OpenTutorialPanel();
				// Stage 67 opens its panel and completes the flow without changing the dim or the
				// arrow.
				SetTutorialFlowCompleted();
			}

			else if(stageId == 155)
			{
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_20101_Tip01;

				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGEONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 156)
			{
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_20102_Tip01;

				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_01_02_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 157)
			{
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_20103_Tip01;

				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_01_03_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 8)
			{
				// Stage 8 is also in ResetTutorialFastForwardSpeed's list, so its animation speed
				// is set to level 1 first.
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_20104_Tip01;

				SetTutorialArrowIsActive(true);
				RemoveTutorialBackgroundDim();
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_01_04_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 158)
			{
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_20105_Tip01;

				RemoveTutorialBackgroundDim();
				// The swipe animation is shown here without moving the camera slider, unlike MERS
				// stages 158 and 161.
				swipeAnimation.SetActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_102_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 159 || stageId == 401)
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_20106_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK0401_Tip01;

				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_01_06_1"));
				TutorialManager.instance.OpenTutorialPanel();
				// Flow completion here applies whichever of the two ids matched.
				SetTutorialFlowCompleted();
			}

			else if(stageId == 69)
			{
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_20301_Tip01;

				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_03_01_1"));
				TutorialManager.instance.OpenTutorialPanel();
				SetTutorialFlowCompleted();
			}

			else if(stageId == 71)
			{
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_20303_Tip01;

				RemoveTutorialBackgroundDim();
				SetTutorialArrowIsActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_03_03_1"));
				TutorialManager.instance.OpenTutorialPanel();
				SetTutorialFlowCompleted();
			}

			else if(stageId == 105 || stageId == 440)
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_20502_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip01;

				RemoveTutorialBackgroundDim();
				SetTutorialArrowIsActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_05_02_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 106 || stageId == 441)
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_20503_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK0703_Tip01;

				RemoveTutorialBackgroundDim();
				SetTutorialArrowIsActive(true);
				// The text key is shared with MERS stage 106.
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETWENTYTWO_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
				SetTutorialFlowCompleted();
			}

			else if(stageId == 21 || stageId == 462)
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_20702_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK0902_Tip01;

				RemoveTutorialBackgroundDim();
				SetTutorialArrowIsActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETHIRTYFIVE_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}


			else if(stageId == 182 || stageId == 495) //3-4-1
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_30401_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip01;
				
				RemoveTutorialBackgroundDim();
				SetTutorialArrowIsActive(true);
				// Reuses the text key from the stage 360 branch.
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGETWENTYEIGHT_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 184 || stageId == 497) //3-4-3
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_30403_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK1203_Tip01;

				RemoveTutorialBackgroundDim();
				levelTwoStageNineHandObject.SetActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_3_04_03_1"));
				TutorialManager.instance.OpenTutorialPanel();
				// The 184/497 branch reuses the hand object from stage 81 and also completes the
				// flow at once.
				SetTutorialFlowCompleted();
			}

			else if(stageId == 191 || stageId == 504) //3-4-10
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_30410_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK1210_Tip01;
				
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_3_04_10_1"));
				TutorialManager.instance.OpenTutorialPanel();
				SetTutorialFlowCompleted();
			}

			else if(stageId == 206 || stageId == 520)
			{
				if(programType == LCEnum.ProgramType.FullVersion)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_30602_Tip01;
				else if(programType == LCEnum.ProgramType.LearningKit)
					tutorialType = MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip01;

				RemoveTutorialBackgroundDim();
				SetTutorialArrowIsActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGEFIFTYTWO_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}
		}


		else if(GameConfig.GameMode == GameConfigEnum.GameMode.MERS) //For MERS
		{
			// MERS mode uses only one id per stage and ignores the program type. It assigns
			// tutorialType only for stages 50, 86 and 87, so its later stages open a panel but log
			// nothing.
			if(stageId == 50)
			{
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_10101_Tip01;
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGEONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 86)
			{
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_10102_Tip01;
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETWO"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 87)
			{
				tutorialType = MicroBehaviourEnum.Tutorial.InGame_10103_Tip01;
				// The reset button is hidden and its Button component is disabled. A disabled
				// component stays disabled in Unity, so the button cannot be clicked even if the
				// GameObject is reactivated.
				resetButton.SetActive(false);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETHREE"));
				TutorialManager.instance.OpenTutorialPanel();
				resetButton.GetComponent<Button>().enabled = false;
			}

			else if(stageId == 88)
			{
				// MERS stage 88 also gets animation speed level 1 from
				// ResetTutorialFastForwardSpeed.
				SetTutorialArrowIsActive(true);
				RemoveTutorialBackgroundDim();
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_01_04_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}
			else if(stageId == 97)
			{
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETHIRTEEN"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 102)
			{
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGEEIGHTEEN_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 105)
			{
				RemoveTutorialBackgroundDim();
				SetTutorialArrowIsActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETWENTYONE_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 106)
			{
				RemoveTutorialBackgroundDim();
				SetTutorialArrowIsActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETWENTYTWO_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 119)
			{
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETHIRTYFIVE_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}



			else if(stageId == 155)
			{
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGEONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 156)
			{
				// Stage 156 reuses stage 86's text key, and stage 157 below repeats stage 87's
				// text key and reset-button lockdown.
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETWO"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 157)
			{
				resetButton.SetActive(false);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETHREE"));
				TutorialManager.instance.OpenTutorialPanel();
				resetButton.GetComponent<Button>().enabled = false;
			}

			else if(stageId == 158)
			{
				RemoveTutorialBackgroundDim();
				swipeAnimation.SetActive(true);
				// Moves the camera slider's transform under tutorialOverlay. The one-argument
				// SetParent keeps its world position, and nothing in this method moves it back.
				cameraSlider.SetParent(tutorialOverlay);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_102_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 159)
			{
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_2_01_06_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 161)
			{
				RemoveTutorialBackgroundDim();
				swipeAnimation.SetActive(true);
				// Stage 161 repeats stage 158's swipe setup and text key.
				cameraSlider.SetParent(tutorialOverlay);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_102_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}



			else if(stageId == 163)
			{
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGENINE_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 164)
			{
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGETEN_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}



			else if(stageId == 107)
			{
				// Ids in this chain are not in ascending order, but each id appears once, so at
				// most one branch matches.
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETWENTYSEVEN_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 181)
			{
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELONE_STAGETHIRTYFIVE_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 182)
			{
				RemoveTutorialBackgroundDim();
				SetTutorialArrowIsActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGETWENTYEIGHT_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 184)
			{
				RemoveTutorialBackgroundDim();
				levelTwoStageNineHandObject.SetActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_3_04_03_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 191)
			{
				// MERS stage 191 uses the text key of Learning Center stage 67, not the 3_04_10
				// key used by the 191/504 branch.
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_1_08_07_1"));
				TutorialManager.instance.OpenTutorialPanel();
			}

			else if(stageId == 206)
			{
				// Only the Button component is disabled here. The reset button stays visible,
				// unlike in stages 87 and 157.
				resetButton.GetComponent<Button>().enabled = false;
				RemoveTutorialBackgroundDim();
				SetTutorialArrowIsActive(true);
				TutorialManager.instance.SetTutorialTexts(LanguageManager.instance.GetWord("TUTORIAL_LEVELTWO_STAGEFIFTYTWO_ONE"));
				TutorialManager.instance.OpenTutorialPanel();
			}
		}


		// Logs the tutorial enum with true as the second argument whenever a branch set a value
		// other than None.
		if(tutorialType != MicroBehaviourEnum.Tutorial.None)
			MicroBehaviourManager.instance.AddTutorialLog(tutorialType, true);
	}

	/// <summary>
	/// Sets the scene's animation speed to level 1 for a fixed set of stages, and leaves the speed
	/// unchanged for all others. The cast requires CodingGameSceneManagerBase.Instance to be a
	/// SingleModeGameSceneManager; otherwise it throws InvalidCastException.
	/// </summary>
	void ResetTutorialFastForwardSpeed()
	{
		// Reads the chosen stage id itself instead of taking one from StartTutorial, so its result
		// matches whatever stage is current when it runs.
		int stageId = AccountManager.Instance.ChosenStageId;

		if(GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
		{
			// In Learning Center mode these are 290, 88/366 and 8. Each of those StartTutorial
			// branches also shows the tutorial arrow.
			if(stageId == 290 || stageId == 290)
			{
				((SingleModeGameSceneManager)CodingGameSceneManagerBase.Instance).ChangeAnimSpeedLevel(1);
			}
			else if(stageId == 88 || stageId == 366)
			{
				((SingleModeGameSceneManager)CodingGameSceneManagerBase.Instance).ChangeAnimSpeedLevel(1);
			}
			else if(stageId == 8)
			{
				((SingleModeGameSceneManager)CodingGameSceneManagerBase.Instance).ChangeAnimSpeedLevel(1);
			}
		}

		else if(GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
		{
			// In MERS mode only stages 88 and 158 are affected. Stage 158 is the one whose branch
			// shows the swipe animation.
			if(stageId == 88) //1-01-04
			{
				((SingleModeGameSceneManager)CodingGameSceneManagerBase.Instance).ChangeAnimSpeedLevel(1);
			}
			else if(stageId == 158) //2-01-05 RescuePuzzle_1
			{
				((SingleModeGameSceneManager)CodingGameSceneManagerBase.Instance).ChangeAnimSpeedLevel(1);
			}
		}
	}

	/// <summary>
	/// Shows hand or run-button prompts only in Learning Center mode, for stages 50/363, 86/364,
	/// 87/365, 155, 156 and 157. For the two- and three-step stages the action depends on the state
	/// field values at call time, so the same call can do different things as those fields change.
	/// </summary>
	public void SetTutorialHand()
	{
		if(GameDataCtx.isShowTutorial == false)
			return;

		if(GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
		{
			// The stage id is read inside the mode check, so MERS mode returns without reading it.
			int stageId = AccountManager.Instance.ChosenStageId;

			if(stageId == 50 || stageId == 363)
			{
				levelOneTutorialHand.SetActive(true);
				// Normalized time 0f starts the named state from its beginning, even if it is
				// already playing.
				levelOneHandAnimator.Play("Tutorial_CommandReaderMain_Hand1", -1, 0f);
			}

			else if(stageId == 86 || stageId == 364)
			{
				// The progress fields are ints compared against enum casts. KeyToBeClickedState
				// and RunButtonNeedToBeClicked both enable the run button's animator,
				// KeyIsClickedState calls LevelOneStageTwoTutorialStartButtonClick, and any other
				// value does nothing.
				if(levelOneStageTwoTutorialState == (int)LCEnum.LevelOneStageTwoTutorialState.KeyToBeClickedState ||
					levelOneStageTwoTutorialState == (int)LCEnum.LevelOneStageTwoTutorialState.RunButtonNeedToBeClicked)
				{
					runButtonAnimator.enabled = true;
				}

				else if(levelOneStageTwoTutorialState == (int)LCEnum.LevelOneStageTwoTutorialState.KeyIsClickedState)
				{
					LevelOneStageTwoTutorialStartButtonClick();
				}
			}

			else if(stageId == 87 || stageId == 365)
			{
				// TutorialPlayed replays the main hand animation, KeyIsClickedState shows the hand
				// over the reset button instead, and any other value does nothing.
				if(levelOneStageThreeTutorialState == (int)LevelOneStageThreeTutorialState.TutorialPlayed)
				{
					levelOneTutorialHand.SetActive(true);
					levelOneHandAnimator.Play("Tutorial_MainHand2_L1S3", -1, 0f);
				}

				else if(levelOneStageThreeTutorialState == (int)LevelOneStageThreeTutorialState.KeyIsClickedState)
				{
					resetButtonHand.SetActive(true);
				}
			}


			else if(stageId == 155)
			{
				levelOneTutorialHand.SetActive(true);
				// No start time is passed, so unlike the other hand calls this one does not force
				// playback back to the beginning.
				levelOneHandAnimator.Play("Tutorial_MainHand_L1S1");
			}

			else if(stageId == 156) 
			{
				// Same state-driven logic as the 86/364 branch, reading the same
				// levelOneStageTwoTutorialState field.
				if(levelOneStageTwoTutorialState == (int)LCEnum.LevelOneStageTwoTutorialState.KeyToBeClickedState ||
					levelOneStageTwoTutorialState == (int)LCEnum.LevelOneStageTwoTutorialState.RunButtonNeedToBeClicked)
				{
					runButtonAnimator.enabled = true;
				}

				else if(levelOneStageTwoTutorialState == (int)LCEnum.LevelOneStageTwoTutorialState.KeyIsClickedState)
				{
					LevelOneStageTwoTutorialStartButtonClick();
				}

			}

			else if(stageId == 157) 
			{
				// Reads the same levelOneStageThreeTutorialState field as the 87/365 branch.
				if(levelOneStageThreeTutorialState == (int)LevelOneStageThreeTutorialState.TutorialPlayed)
				{
					levelOneTutorialHand.SetActive(true);
					// Plays Tutorial_MainHand_L1S3, not the Tutorial_MainHand2_L1S3 state used for
					// 87/365.
					levelOneHandAnimator.Play("Tutorial_MainHand_L1S3", -1, 0f);
				}

				else if(levelOneStageThreeTutorialState == (int)LevelOneStageThreeTutorialState.KeyIsClickedState)
				{
					resetButtonHand.SetActive(true);
				}
			}
		}
	}
}
