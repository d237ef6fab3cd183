/*
 * Controls a loading-screen canvas reached through the static instance, which Awake sets to the
 * most recently woken copy. Start subscribes OnLangChanged to language changes and runs it once so
 * the labels are filled at once; OnDestroy unsubscribes so the static event no longer calls a
 * destroyed object.
 */
using UnityEngine;
using UnityEngine.UI;
using Dallatix.Core;

public class GeneralLoadingScreen : MonoBehaviour
{
    public static GeneralLoadingScreen instance = null;
    public GameObject canvas;

    public GameObject dallatixLogo;

    public Text loadingText;
    public Text textBookEditionText;
    public Text versionNumText;

    private void Awake()
    {
        GeneralLoadingScreen.instance = this;
    }

    void Start()
    {
        LanguageManager.onLangChangeEvent += OnLangChanged;
        OnLangChanged();


        if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
        {
            dallatixLogo.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        LanguageManager.onLangChangeEvent -= OnLangChanged;
    }

    private void OnLangChanged()
    {
        Font currentFont = LanguageManager.instance.GetFont();
        loadingText.text = LanguageManager.instance.GetWord("LOADING", null, false);
        // The textbook edition label is only set in MERS mode; otherwise it keeps whatever text it
        // already had.
        if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            textBookEditionText.text = LanguageManager.instance.GetWord("TEXTBOOK_EDITION", null, false);
        }
        versionNumText.text = "v" + GameUtil.GetVersionNumberString(true);
        // Only loadingText takes the language's font; the other labels keep theirs.
        loadingText.font = currentFont;
    }

    public void ShowLoadingScreen()
    {
        if (canvas != null)
        {
            canvas.SetActive(true);
        }
    }

    public void HideLoadingScreen()
    {
        if (canvas != null)
        {
            canvas.SetActive(false);
        }
    }

}
