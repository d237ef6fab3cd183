/*
 * Shows the description panel for a chosen stage: localized labels, a mission number heading, a
 * stage image with an optional caption, and an objective text revealed letter by letter. It
 * subscribes to LanguageManager's language change event in Start and unsubscribes in OnDestroy,
 * refreshing fonts and label texts on each change. SetImageText looks for the stage image in a
 * per-language folder under persistentDataPath. Failing that, it tries in turn the English copy, a
 * general image in the chosen language and the English general image. OnEnable rebuilds the
 * heading from the chosen stage number and OnDisable clears the objective text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageDescriptionPanel : MonoBehaviour
{
	public Text stageNumText;

	public Text stageObjectiveText;

	public Text stageImageText;

	public Image panelImage;

	public GameObject loadingAnimationObj;

	/// <summary>
	/// Order matters: entries 0 to 4 must exist and each gets a fixed word key; a sixth entry, if
	/// present, gets the tips label.
	/// </summary>
	public Text[] localizedLabels;

	/// <summary>
	/// Seconds waited before the first character of the objective appears.
	/// </summary>
	private float firstTimeShowDelay = 0.2f;

	private void Start()
	{
		LanguageManager.onLangChangeEvent += new Action(this.OnLangChanged);
		// Called once directly so the labels are filled without waiting for a language change.
		this.OnLangChanged();
	}

	private void OnDestroy()
	{
		LanguageManager.onLangChangeEvent -= new Action(this.OnLangChanged);
	}

	private void OnLangChanged()
	{
		Font font = Singleton<LanguageManager>.instance.GetFont();
		Text[] array = this.localizedLabels;
		for (int i = 0; i < array.Length; i++)
		{
			Text text = array[i];
			text.font = font;
		}
		// The heading is not among localizedLabels, so its font is set separately.
		this.stageNumText.font = font;
		this.localizedLabels[0].text = "- " + Singleton<LanguageManager>.instance.GetWord("OBJECTIVE", null, false) + " -";
		this.localizedLabels[1].text = Singleton<LanguageManager>.instance.GetWord("MISSION", null, false);
		this.localizedLabels[2].text = Singleton<LanguageManager>.instance.GetWord("COLLECT_THREE_CRYSTAL", null, false);
		this.localizedLabels[3].text = Singleton<LanguageManager>.instance.GetWord("REACH_FINISH_POINT", null, false);
		this.localizedLabels[4].text = Singleton<LanguageManager>.instance.GetWord("JOIN_NOW", null, false);
		if (this.localizedLabels.Length > 5)
		{
			this.localizedLabels[5].text = Singleton<LanguageManager>.instance.GetWord("TIPS", null, false);
		}
	}

	private void OnEnable()
	{
		// Heading is the localized MISSION word, a space and ChosenStageNum; stage 3 gives that
		// word followed by " 3".
		this.stageNumText.text = Singleton<LanguageManager>.instance.GetWord("MISSION", null, false) + " " + Singleton<AccountManager>.instance.ChosenStageNum;
	}

	private void OnDisable()
	{
		this.stageObjectiveText.text = "";
	}

	public void SetImageText(string _stageText, string _stageImagePath, bool isRootLanguage = false)
	{
		LanguageManager.LangType lang;
		// isRootLanguage picks GameSetting's root language instead of the current one; that
		// language decides both the image folder and the font.
		if (isRootLanguage)
		{
			lang = GameSetting.GetRootLanguage();
		}
		else
		{
			lang = Singleton<LanguageManager>.Instance.Lang;
		}
		string shortLangCode = LanguageManager.GetShortLangCode(lang, true);
		Font font = Singleton<LanguageManager>.Instance.GetFont(lang);
		this.stageObjectiveText.font = font;
		this.stageImageText.font = font;
		if (_stageImagePath != null || _stageImagePath != "")
		{
			UnityEngine.Debug.Log("_stageImagePath :: " + _stageImagePath);
			// The image path is appended right after the language code, as with
			// "/images/General_1.png" below, so it carries its own leading separator.
			string path = Application.persistentDataPath + "/Resources/" + shortLangCode + _stageImagePath;
			UnityEngine.Debug.Log("image from path::" + path);
			Sprite imageByPath = Singleton<DownloadManager>.instance.GetImageByPath(path);
			if (this.panelImage != null)
			{
				if (imageByPath != null)
				{
					this.panelImage.sprite = imageByPath;
				}
				else
				{
					// Second attempt uses the same image path in the "en" folder.
					imageByPath = Singleton<DownloadManager>.instance.GetImageByPath(Application.persistentDataPath + "/Resources/en" + _stageImagePath);
					if (imageByPath != null)
					{
						this.panelImage.sprite = imageByPath;
						UnityEngine.Debug.LogWarning(string.Concat(new string[]
						{
							"Stage image of root lang used. Image ",
							_stageImagePath,
							" not found in language ",
							shortLangCode
						}));
					}
					else
					{
						// Third attempt uses a general image in the chosen language's folder.
						Sprite imageByPath2 = Singleton<DownloadManager>.instance.GetImageByPath(Application.persistentDataPath + "/Resources/" + shortLangCode + "/images/General_1.png");
						if (imageByPath2 != null)
						{
							this.panelImage.sprite = imageByPath2;
							UnityEngine.Debug.LogWarning("General image used. Image not found from path: " + path);
						}
						else
						{
							this.panelImage.sprite = Singleton<DownloadManager>.instance.GetImageByPath(Application.persistentDataPath + "/Resources/en/images/General_1.png");
							UnityEngine.Debug.LogWarning("Root lang General image used. Image not found from path: " + path);
						}
					}
				}
			}
		}
		// A null or empty caption hides the caption's parent object instead of showing an empty
		// box.
		if (_stageText == null || _stageText == "")
		{
			this.stageImageText.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			this.stageImageText.transform.parent.gameObject.SetActive(true);
			this.stageImageText.text = _stageText;
		}
	}

	public void SetObjectiveText(string text)
	{
		// Each call starts its own coroutine.
		base.StartCoroutine(this.ShowTypingText(text));
	}

	private IEnumerator ShowTypingText(string fullText)
	{
		if (string.IsNullOrEmpty(fullText))
		{
			this.stageObjectiveText.text = "";
		}
		else
		{
			yield return new WaitForSeconds(this.firstTimeShowDelay);
			string t = "";
			// The loop runs to i equal to Length so the last step shows the whole text; a
			// three-letter text takes four steps, the first showing an empty string, each followed
			// by typeWriterDelay.
			for (int i = 0; i <= fullText.Length; i++)
			{
				t = fullText.Substring(0, i);
				this.stageObjectiveText.text = t;
				yield return new WaitForSeconds(GameDataConstant.typeWriterDelay);
			}
		}
		yield break;
	}
}
