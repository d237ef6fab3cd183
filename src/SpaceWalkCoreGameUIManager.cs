/*
 * Gives the SpaceWalk screen's text labels their localised words. Awake publishes the latest
 * instance through a static field. InitText pairs each label with a key and hands the set to
 * LanguageManager; both retry labels use the same key. Each field must be a distinct Text, because
 * a repeated dictionary key throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpaceWalkCoreGameUIManager : MonoBehaviour
{

    public static SpaceWalkCoreGameUIManager instance;

    [Header("Localisation Labels")]
    public Text optionRetryText;
    public Text optionQuitText;
    public Text inGameRunText;
    public Text inGameStopText;
    public Text inGameRetryText;

    private void Awake()
    {
        instance = this;
    }

    public void InitText()
    {
        Dictionary<Text, string> wordLabelDict = new Dictionary<Text, string> {
            { optionRetryText, "ARBOARDGAME_OPTIONPANEL_RETRY" },
            { optionQuitText, "QUIT" },
            { inGameRunText, "RUN" },
            { inGameStopText, "STOP" },
            { inGameRetryText, "ARBOARDGAME_OPTIONPANEL_RETRY" }
        };

        LanguageManager.Instance.SetWord(wordLabelDict, null, false);
    }
}
