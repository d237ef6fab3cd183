/*
 * Steps a first-run learning center tutorial one page at a time, showing four localized tip texts
 * through TutorialManager and logging each tip shown. Start opens the first page only for a
 * full-version account that chose the full-version program and whose LearningCenterTutorialState
 * is still 0. Later calls to LearningCenterTutorial advance it. The local counter tutorialState
 * runs 1 to 4 for the pages, and the call after the fourth page writes 1 to the account's
 * LearningCenterTutorialState, which stops every later call.
 */
using UnityEngine;

public class LearningCenterTutorialManager : MonoBehaviour
{
	public static LearningCenterTutorialManager instance;

	/// <summary>
	/// Page to show next; starts at 1 and goes up by one on every call made while the account's
	/// tutorial state is 0.
	/// </summary>
	private int tutorialState = 1;

	private void Awake()
	{
		// Whichever instance wakes last is the one the static reference points to.
		instance = this;
	}

	public int GetTutorialState()
	{
		return this.tutorialState;
	}

	private void Start()
	{
		if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion && Singleton<AccountManager>.Instance.IsFullVersionAccount && Singleton<AccountManager>.instance.LearningCenterTutorialState == 0)
		{
			this.LearningCenterTutorial();
		}
	}

	public void LearningCenterTutorial()
	{
		if (Singleton<AccountManager>.instance.LearningCenterTutorialState == 0)
		{
			// Example: the fifth call finds tutorialState 5, opens no panel and marks the account
			// finished; the counter still rises to 6.
			if (this.tutorialState < 5)
			{
				if (this.tutorialState == 1)
				{
					Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.StartUpTip01, false);
					TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("LEARNING_CENTER_TUTORIAL1", null, false));
				}
				else if (this.tutorialState == 2)
				{
					Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.StartUpTip02, false);
					TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("LEARNING_CENTER_TUTORIAL2", null, false));
				}
				else if (this.tutorialState == 3)
				{
					Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.StartUpTip03, false);
					TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("LEARNING_CENTER_TUTORIAL3", null, false));
				}
				else if (this.tutorialState == 4)
				{
					Singleton<MicroBehaviourManager>.instance.AddTutorialLog(MicroBehaviourEnum.Tutorial.StartUpTip04, false);
					TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("LEARNING_CENTER_TUTORIAL4", null, false));
				}
				TutorialManager.instance.OpenTutorialPanel();
			}
			else
			{
				Singleton<AccountManager>.instance.LearningCenterTutorialState = 1;
			}
			this.tutorialState++;
		}
	}
}
