/*
 * Holds ThunderGo's pre-game, in-game, post-game, dialogue and general UI objects, and Awake
 * exposes the instance through a static field so other code can drive it. The reset methods hide
 * the option button and every phase holder, and ConfirmGameUI shows only the option button. Other
 * methods switch the invalid-setup dialogue, the validating panel and the option panel on or off.
 * InitText localises labels through LanguageManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ThunderGoCoreGameUIManager : MonoBehaviour
{
    /// <summary>
    /// This holds whichever instance ran Awake last, and stays null until one has.
    /// </summary>
    public static ThunderGoCoreGameUIManager instance;

    [Header("Pre Game UI")]
    public GameObject preGameUIHolder;
    public GameObject preGameValidate;
    public GameObject preGameErrorPanel;
    public Text preGameErrorTxt;
    public GameObject preGameCharRotateLeftBtn;
    public GameObject preGameCharRotateRightBtn;
    public GameObject preGameObserveConfirmBtn;

    [Header("In Game UI")]
    public GameObject inGameUIHolder;
    public GameObject inGameCmdUIHolder;
    public GameObject inGameRunBtn;
    public GameObject inGameStopBtn;
    public GameObject inGameRetryBtn;
    public GameObject inGameBlockButtonMask;

    [Header("Post Game UI")]
    public GameObject postGameUIHolder;

    [Header("Invalid Setup UI")]
    public GameObject invalidSetupDialogueObj;
    public Text invalidSetupTitleText;
    public Text invalidSetupContentText;

    [Header("Validating Setup UI")]
    public GameObject validatingSetupPanelObj;
    public Text validatingSetupText;

    [Header("General UI")]
    public GameObject optionBtn;
    public GameObject optionPanel;
    public GameObject fadeInOutMask;
    public GameObject backBtn;

    [Header("Localisation Labels")]
    public Text optionRetryText;
    public Text optionQuitText;
    public Text inGameRunBtnText;
    public Text inGameStopBtnText;
    public Text inGameRetryBtnText;
    public Text commandPanelCommandText;
    public Text commandPanelStartText;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Hides the option button, all three phase holders, the command holder and the observe-confirm
    /// button; dialogues, panels and the back button keep their state.
    /// </summary>
    public void InitUI()
    {
        optionBtn.SetActive(false);
        preGameUIHolder.SetActive(false);
        preGameObserveConfirmBtn.SetActive(false);
        inGameUIHolder.SetActive(false);
        inGameCmdUIHolder.SetActive(false);
        postGameUIHolder.SetActive(false);
    }

    /// <summary>
    /// Makes the same six deactivations as InitUI.
    /// </summary>
    public void StartOverUI()
    {
        optionBtn.SetActive(false);

        preGameUIHolder.SetActive(false);
        preGameObserveConfirmBtn.SetActive(false);
        inGameUIHolder.SetActive(false);
        inGameCmdUIHolder.SetActive(false);
        postGameUIHolder.SetActive(false);
    }

    /// <summary>
    /// Also makes the same six deactivations as InitUI.
    /// </summary>
    public void RetryGameUI()
    {
        optionBtn.SetActive(false);

        preGameUIHolder.SetActive(false);
        preGameObserveConfirmBtn.SetActive(false);
        inGameUIHolder.SetActive(false);
        inGameCmdUIHolder.SetActive(false);
        postGameUIHolder.SetActive(false);
    }

    /// <summary>
    /// Only enables the option button; any phase holder must be shown by other code.
    /// </summary>
    public void ConfirmGameUI()
    {
        optionBtn.SetActive(true);
    }

    public void SetInvalidSetupDialogueActive(bool isActive)
    {
        invalidSetupDialogueObj.SetActive(isActive);
    }

    public void SetValidatingSetupPanelActive(bool isActive)
    {
        validatingSetupPanelObj.SetActive(isActive);
    }

    /// <summary>
    /// The check reads activeSelf, so a panel marked active under an inactive parent is still
    /// switched off.
    /// </summary>
    public void ToggleOptionPanel()
    {
        if (optionPanel.activeSelf)
        {
            optionPanel.SetActive(false);
        }
        else
        {
            optionPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Each field listed must be a distinct Text object, because a repeated key makes the
    /// collection initializer throw an ArgumentException.
    /// </summary>
    public void InitText()
    {
        Dictionary<Text, string> wordLabelDict = new Dictionary<Text, string> {
            { optionRetryText, "ARBOARDGAME_OPTIONPANEL_RETRY" },
            { optionQuitText, "QUIT" },

            { inGameRunBtnText, "RUN" },
            { inGameStopBtnText, "STOP" },

            { commandPanelCommandText, "ARBOARDGAME_COMMANDPANEL_TITLE" },
            { commandPanelStartText, "GO" }
        };

        LanguageManager.Instance.SetWord(wordLabelDict, null, false);
    }
}
