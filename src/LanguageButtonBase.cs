/*
 * Abstract base for language-selection buttons. A click logs two analytics events, asks the
 * scene's SettingsPanelModel to switch to the button's langType, and marks the button selected;
 * subclasses decide how selection looks.
 */
using UnityEngine;
using Dallatix;

public abstract class LanguageButtonBase : MonoBehaviour
{
    public LanguageManager.LangType langType;

    private SettingsPanelModel SettingsPanel;
    /// <summary>
    /// Looks up SettingsPanelModel in the scene on first access and caches it; a later access
    /// repeats the search while the cached value is still null.
    /// </summary>
    protected SettingsPanelModel settingsPanel
    {
        get
        {
            if (this.SettingsPanel == null)
            {
                this.SettingsPanel = FindObjectOfType<SettingsPanelModel>();
            }
            return this.SettingsPanel;
        }
    }

    public void OnButtonClick()
    {
        Singleton<MicroBehaviourManager>.instance.AddClickSettingLanguageLog();
        // The analytics label is "change_language_" plus a short name, for example
        // "change_language_TradChinese" for TraditionalChinese.
        Singleton<PLLogManager>.instance.logEvent("Button",
                                      PLLog.TouchEventType.TouchEventTypeTouchUp,
                                      "Settings",
                                      "change_language_" + GetPLLogLanguageLabel(langType));

        settingsPanel.ChangeLanguage(langType);
        SetSelected(true);
    }

    private static string GetPLLogLanguageLabel(LanguageManager.LangType lang)
    {
        // Only six languages have labels; any other LangType, such as Portuguese, returns "",
        // giving the label "change_language_".
        switch (lang)
        {
            case LanguageManager.LangType.English:
                return "English";

            case LanguageManager.LangType.TraditionalChinese:
                return "TradChinese";

            case LanguageManager.LangType.SimplifiedChinese:
                return "SimChinese";

            case LanguageManager.LangType.Spanish:
                return "Spanish";

            case LanguageManager.LangType.Thai:
                return "Thai";

            case LanguageManager.LangType.Korean:
                return "Korean";

        }
        return "";
    }

    public abstract void SetSelected(bool isSelected);
}
