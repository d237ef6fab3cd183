/*
 * Keeps the run and stop button labels in the current language and shows or hides the in-game
 * canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CSGameSceneUIManager : MonoBehaviour
{
    public GameObject inGameCanvas;
    public GameObject leaveRoomPanel;

    public Text startBtnTxt;
    public Text stopBtnTxt;

    void Start()
    {
        // Sets the labels once at start, then again each time the language changes.
        LanguageManager.onLangChangeEvent += OnLangChanged;
        OnLangChanged();
    }

    void OnDestroy()
    {
        LanguageManager.onLangChangeEvent -= OnLangChanged;
    }

    void OnLangChanged()
    {
        // Each entry links a label to a word key; the keyed words replace the label text.
        Dictionary<Text, string> textUi = new Dictionary<Text, string>();
        Dictionary<Text, string[]> textUiWithFormat = new Dictionary<Text, string[]>();

        textUi.Add(startBtnTxt, "RUN");
        textUi.Add(stopBtnTxt, "STOP");

        LanguageManager.instance.SetWord(textUi, textUiWithFormat, false);
    }

    public void SetInGameCanvasActive(bool isActive)
    {
        inGameCanvas.SetActive(isActive);
    }
}
