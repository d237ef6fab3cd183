/*
 * Localises the bottom bar's logo subtitle on Start and again on each language change. The handler
 * is removed in OnDestroy so the static event stops calling a destroyed object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClassroomGeneralBottomBarManager : MonoBehaviour {
    #region Localisation
    [Header("Localisation")]
	public Text logoSubtitleText;
	// Use this for initialization
	void Start () {
        LanguageManager.onLangChangeEvent += OnLangChanged;
        OnLangChanged();
	}
	private void OnDestroy() {
		LanguageManager.onLangChangeEvent -= OnLangChanged;
	}

	public void OnLangChanged() {
		Dictionary<Text, string> normalWordDict = new Dictionary<Text, string>() {
			{ logoSubtitleText, "CS_LOGO_SUBTITLE" }
		};
		Singleton<LanguageManager>.Instance.SetWord(normalWordDict, null);
	}
	#endregion
}
