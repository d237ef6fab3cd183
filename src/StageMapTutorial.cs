/*
 * Shows the stage map tutorial text for the chosen level while the account's TutorialState is 1,
 * and toggles the tutorial circle and arrow markers.
 */
using UnityEngine;

public class StageMapTutorial : MonoBehaviour
{
	public static StageMapTutorial instance;

	public GameObject tutorialCircle;

	public GameObject tutorialArrow;

	public GameObject stageDescriptionArrow;

	private void Awake()
	{
		StageMapTutorial.instance = this;
	}

	public void StartTutorial()
	{
		if (Singleton<AccountManager>.instance.TutorialState == 1)
		{
			if (Singleton<AccountManager>.instance.ChosenLevelKey == 1)
			{
				// Level key 1 gets the TUTORIAL_MARS text; any other key gets TUTORIAL_JUPITER.
				TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_MARS", null, false));
			}
			else
			{
				TutorialManager.instance.SetTutorialTexts(Singleton<LanguageManager>.instance.GetWord("TUTORIAL_JUPITER", null, false));
			}
			TutorialManager.instance.OpenTutorialPanel();
			// The stage description arrow is only switched on here and left active.
			this.stageDescriptionArrow.SetActive(true);
		}
	}

	public void SetTutorialArrowActive(bool show)
	{
		// Circle and arrow are always shown or hidden together.
		this.tutorialCircle.SetActive(show);
		this.tutorialArrow.SetActive(show);
	}
}
