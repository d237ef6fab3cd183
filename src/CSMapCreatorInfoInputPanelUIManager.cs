/*
 * Handles the text of the creator details panel: localised labels, placeholders and one warning
 * line. Error types map to localisation keys, and opening the panel always clears an old warning.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CSMapCreatorInfoInputPanelUIManager : MonoBehaviour {

    /// <summary>
    /// Maps each input error to its localisation key; both enum members have an entry, so the
    /// lookup below cannot miss.
    /// </summary>
    private static readonly Dictionary<InputErrorType, string> INPUT_ERROR_MSG_TYPE_KEY_DICT =
        new Dictionary<InputErrorType, string>() {
            { InputErrorType.InvalidFirstName, "CS_MAP_CREATOR_WARNING_INVALID_NAME" },
            { InputErrorType.InvalidEmail, "CS_MAP_CREATOR_WARNING_INVALID_EMAIL" },
        };

    public enum InputErrorType {
        InvalidFirstName, InvalidEmail
    }

    public Text warningText;

    public InputField nameInputField;
    public InputField emailInputField;

    [Header("Localisation")]
    public Text nearlyDoneText;
    public Text leaveEmailText;
    public Text firstNameFieldPlaceholder;
    public Text emailFieldPlaceholder;
    public Text createBtnText;

    /// <summary>
    /// Pairs each text field with its key and hands the set to the language manager in one call.
    /// </summary>
    public void OnLangChanged() {
        Dictionary<Text, string> uiTextWordMapping = new Dictionary<Text, string>() {
            { nearlyDoneText, "CS_MAP_CREATOR_NEARLY_DONE" },
            { leaveEmailText, "CS_MAP_CREATOR_LEAVE_EMAIL_DESC_MESSAGE" },
            { firstNameFieldPlaceholder, "CS_MAP_CREATOR_FIRST_NAME_PLACEHOLDER" },
            { emailFieldPlaceholder, "CS_MAP_CREATOR_EMAIL_PLACEHOLDER" },
            { createBtnText, "CS_MAP_CREATOR_CREATE_BUTTON" }
        };
        Singleton<LanguageManager>.Instance.SetWord(uiTextWordMapping);
    }

    /// <summary>
    /// Hiding on enable means a warning from an earlier visit is never shown when the panel opens
    /// again.
    /// </summary>
    private void OnEnable() {
        HideWarningText();
    }

    /// <summary>
    /// The text is set through the language manager before the line is shown, so it appears already
    /// in the current language.
    /// </summary>
    public void SetAndShowWarningTextByType(InputErrorType errorType) {
        LanguageManager langManager = Singleton<LanguageManager>.Instance;

        langManager.SetWord(new Dictionary<Text, string>() {
            {warningText, INPUT_ERROR_MSG_TYPE_KEY_DICT[errorType]}
        });

        warningText.gameObject.SetActive(true);
    }

    public void HideWarningText() {
        warningText.gameObject.SetActive(false);
    }
}
