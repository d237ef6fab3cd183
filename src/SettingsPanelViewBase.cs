/*
 * Abstract view that SettingsPanelModel drives: the model works out every state and calls these
 * members, and a subclass draws it. InitUI runs once from the model's Start; the others follow
 * panel opening and button clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dallatix.CultureLocalization;

public abstract class SettingsPanelViewBase : MonoBehaviour
{
	public abstract void InitUI(string versionString, string baseURLString, List<LanguageManager.LangType> supportedLangTypeList);

	public abstract void ShowMainPanel(bool isBGMOn, bool isSFXOn, LanguageManager.LangType currentLang, bool isShowLogout, bool isShowEmailNotVerified, params object[] additionalInfo);

	/// <summary>
	/// The model never passes isWithAnim, so every switch it makes uses the default of true.
	/// </summary>
	public abstract void SwitchPanel(SettingsPanelModel.PanelType targetPanel, bool isWithAnim = true);

	public abstract void HideAll();

	// BGM
	public abstract void SetBGMDisplay(bool isCurrentOn);

	// SFX
	public abstract void SetSFXDisplay(bool isCurrentOn);

	public abstract void SetLanguageDisplay(LanguageManager.LangType selectedLangType);

	public abstract void SetUserDetailsDisplay(string username, string userId, string userEmail);
}
