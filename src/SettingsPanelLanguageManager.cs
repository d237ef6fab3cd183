/*
 * Localizes the settings panel and its logout-confirmation, about and browser-confirmation texts.
 * It sets font and text at Start and again on every language-change event, and unsubscribes when
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanelLanguageManager : MonoBehaviour
{
    public Text[] localizedLabels;

    private void Start()
    {
        LanguageManager.onLangChangeEvent += OnLangChanged;
        OnLangChanged();
    }

    private void OnDestroy()
    {
        LanguageManager.onLangChangeEvent -= OnLangChanged;
    }

    private void OnLangChanged()
    {
        Font f = LanguageManager.instance.GetFont();
        foreach (Text lb in this.localizedLabels) {
            // There is no null check, so every slot must hold a Text. Index 18 is written below,
            // so at least 19 entries are needed.
            lb.font = f;
        }

        this.localizedLabels[0].text = LanguageManager.instance.GetWord("SETTINGS");

        this.localizedLabels[1].text = LanguageManager.instance.GetWord("MUSIC");
        this.localizedLabels[2].text = LanguageManager.instance.GetWord("SOUND");
        this.localizedLabels[3].text = LanguageManager.instance.GetWord("LANGUAGE");
        this.localizedLabels[4].text = LanguageManager.instance.GetWord("LOGOUT");

        // The help texts in slots 5 to 8 are set only in MERS game mode. In other modes those
        // labels keep their existing text but still get the new font.
        if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            this.localizedLabels[5].text = LanguageManager.instance.GetWord("SETTINGS");
            this.localizedLabels[6].text = LanguageManager.instance.GetWord("HELP_TITLE");
            this.localizedLabels[7].text = LanguageManager.instance.GetWord("HELP_DESCRIPTION1");
            this.localizedLabels[8].text = LanguageManager.instance.GetWord("HELP_DESCRIPTION2");
        }

        // Slots 0, 9, 15 and, in MERS mode, slot 5 all receive the same SETTINGS word.
        this.localizedLabels[9].text = LanguageManager.instance.GetWord("SETTINGS");
        this.localizedLabels[10].text = LanguageManager.instance.GetWord("ARE_YOU_SURE_LOGOUT");
        this.localizedLabels[11].text = LanguageManager.instance.GetWord("CONFIRM");
        this.localizedLabels[12].text = LanguageManager.instance.GetWord("CANCEL");
        
        this.localizedLabels[13].text = LanguageManager.instance.GetWord("ABOUT_US");
        this.localizedLabels[14].text = LanguageManager.instance.GetWord("OPEN_WEBSITE");

        this.localizedLabels[15].text = LanguageManager.instance.GetWord("SETTINGS");
        this.localizedLabels[16].text = LanguageManager.instance.GetWord("BROWSER_CONFIRM");
        this.localizedLabels[17].text = LanguageManager.instance.GetWord("CONFIRM");
        this.localizedLabels[18].text = LanguageManager.instance.GetWord("CANCEL");
    }
}
