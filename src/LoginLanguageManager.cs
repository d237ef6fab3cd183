/*
 * Localizes the login screen's labels for credentials, nickname entry, gender choice, the
 * version-update prompt and login error messages. It sets font and text at Start and again on
 * every language-change event, and unsubscribes when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginLanguageManager : MonoBehaviour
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
        // Null entries are tolerated only for the font. Slots 1 and 5 are never given text, but
        // every other index from 0 to 19 is written and must hold a Text, so the array needs at
        // least 20 entries.
        foreach (Text lb in this.localizedLabels) {
            if (lb != null) {
                lb.font = f;
            }
        }

        this.localizedLabels[0].text = LanguageManager.instance.GetWord("MERS_PASS");

        this.localizedLabels[2].text = LanguageManager.instance.GetWord("USERNAME");
        this.localizedLabels[3].text = LanguageManager.instance.GetWord("PASSWORD");
        this.localizedLabels[4].text = LanguageManager.instance.GetWord("BTN_LOGIN");

        this.localizedLabels[6].text = LanguageManager.instance.GetWord("TYPE_NICKNAME");

        this.localizedLabels[7].text = LanguageManager.instance.GetWord("MALE");
        this.localizedLabels[8].text = LanguageManager.instance.GetWord("FEMALE");

        this.localizedLabels[9].text = LanguageManager.instance.GetWord("NEXT");
        this.localizedLabels[10].text = LanguageManager.instance.GetWord("NICKNAME_CANNOT_BE_BLANK");

        // Slots 11 to 14 take the version-update words and 15 to 19 the error messages, so a
        // reordered array would show these words in the wrong places.
        this.localizedLabels[11].text = LanguageManager.instance.GetWord("NEW_VERSION_AVAILABLE");
        this.localizedLabels[12].text = LanguageManager.instance.GetWord("UPDATE_VERSION_TEXT");
        this.localizedLabels[13].text = LanguageManager.instance.GetWord("UPDATE");
        this.localizedLabels[14].text = LanguageManager.instance.GetWord("SKIP");

        this.localizedLabels[15].text = LanguageManager.instance.GetWord("ERROR_MESSAGE");

        this.localizedLabels[16].text = LanguageManager.instance.GetWord("LOGIN_NO_SCHOOL_PERMISSION");
        this.localizedLabels[17].text = LanguageManager.instance.GetWord("CLOSE");
        this.localizedLabels[18].text = LanguageManager.instance.GetWord("INCORRECT_LOGIN");
        this.localizedLabels[19].text = LanguageManager.instance.GetWord("SERVER_CONNECTION_FAILED");
    }
}
