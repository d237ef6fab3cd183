/*
 * Standalone language button that, when clicked, logs the click, asks a SettingsPanel found in the
 * scene to change language, and dims and locks itself as the selected choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour
{
    public LanguageManager.LangType langType;

    public Text languageText;

    public Button languageButton;

    /// <summary>
    /// Filled lazily on the first click by GetSettingsPanel, which searches the scene with
    /// FindObjectOfType.
    /// </summary>
    private SettingsPanel settingsPanel;

    /// <summary>
    /// White at 60% alpha, used to dim the label of the selected language.
    /// </summary>
    private Color transparentColor = new Color(1f, 1f, 1f, 0.6f);

    public void OnButtonClick()
    {
        Singleton<MicroBehaviourManager>.instance.AddClickSettingLanguageLog();

        // The scene search runs once and the result is reused; if no SettingsPanel exists, the
        // ChangeLanguage call below fails.
        if (settingsPanel == null)
        {
            GetSettingsPanel();
        }

        settingsPanel.ChangeLanguage(langType);
        SetAsSelected(true);
    }

    private void GetSettingsPanel()
    {
        settingsPanel = FindObjectOfType<SettingsPanel>();
    }

    public void SetAsSelected(bool isHighlight)
    {
        // Selected means a dimmed label and no interaction, so the current language cannot be
        // clicked again; deselected restores white text and interaction.
        if (isHighlight)
        {
            languageText.color = transparentColor;
            languageButton.interactable = false;
        }
        else
        {
            languageText.color = GameDataConstant.whiteColor;
            languageButton.interactable = true;
        }
    }
}
