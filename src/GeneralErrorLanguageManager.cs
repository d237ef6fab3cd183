/*
 * Keeps the labels of a general error panel in the current language, setting font and text at
 * Start and on every language-change event until destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralErrorLanguageManager : MonoBehaviour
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
        // There is no null check here, so every slot must hold a Text, including slot 0, whose
        // text is never set.
        foreach (Text lb in this.localizedLabels) {
            lb.font = f;
        }
        
        this.localizedLabels[1].text = LanguageManager.instance.GetWord("SERVER_CONNECTION_FAILED");

        this.localizedLabels[2].text = LanguageManager.instance.GetWord("BACK");
        this.localizedLabels[3].text = LanguageManager.instance.GetWord("TRY_AGAIN");

        this.localizedLabels[4].text = LanguageManager.instance.GetWord("CLOSE");
    }
}
