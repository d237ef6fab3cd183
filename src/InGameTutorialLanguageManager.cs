/*
 * Keeps the tutorial's text labels in the current language. It applies the language font to every
 * label and fills the first nine with translated direction and turn words, at start and again on
 * each language change.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameTutorialLanguageManager : MonoBehaviour
{
    public Text[] localizedLabels;

    void Start()
    {
        LanguageManager.onLangChangeEvent += OnLangChanged;
        // Called once directly so the labels are filled without waiting for a language change.
        OnLangChanged();
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the static event from calling into this destroyed object.
        LanguageManager.onLangChangeEvent -= OnLangChanged;
    }

    private void OnLangChanged()
    {
        Font font = LanguageManager.instance.GetFont();
        foreach (var localizedLabel in localizedLabels)
        {
            localizedLabel.font = font;
        }
        // Needs at least nine labels; with fewer, this indexing throws.
        localizedLabels[0].text = LanguageManager.instance.GetWord("NORTH");
        localizedLabels[1].text = LanguageManager.instance.GetWord("SOUTH");
        localizedLabels[2].text = LanguageManager.instance.GetWord("FORWARD");
        localizedLabels[3].text = LanguageManager.instance.GetWord("TURN_RIGHT"); 
        localizedLabels[4].text = LanguageManager.instance.GetWord("TURN_RIGHT");
        localizedLabels[5].text = LanguageManager.instance.GetWord("FORWARD");
        localizedLabels[6].text = LanguageManager.instance.GetWord("TURN_LEFT");
        localizedLabels[7].text = LanguageManager.instance.GetWord("TURN_LEFT");
        localizedLabels[8].text = LanguageManager.instance.GetWord("TURN_RIGHT");
    }
}
