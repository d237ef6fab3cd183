/*
 * Loads six XML string tables from Resources at startup and serves localized text, fonts, date
 * strings and per-service language codes. Awake parses each table into a per-language dictionary,
 * and GetWord reads from it, falling back to the root language from GameSetting when a table or
 * key is missing. The current language lives in curLang, which is seeded from GameSetting and
 * written back to it by the Lang setter; the setter also raises onLangChangeEvent so listeners can
 * refresh. The static code getters share one pattern: look up a fixed table, else retry once with
 * the root language, else return null.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Dallatix;
using Dallatix.Core;
using UnityEngine;
using UnityEngine.UI;

public class LanguageManager : Singleton<LanguageManager>
{
	/// <summary>
	/// Maps each language to its key-to-string table and is filled only by LoadLanguageFile, so a
	/// language whose file failed to load has no entry here and GetWord falls back for it.
	/// </summary>
	private Dictionary<LanguageManager.LangType, Dictionary<string, string>> languagesSelection = new Dictionary<LanguageManager.LangType, Dictionary<string, string>>();

	/// <summary>
	/// Codes for the API; the web, forget-password, TNCPP and short-code tables below cover the
	/// same six languages with different spellings, and none of them has Portuguese.
	/// </summary>
	private static Dictionary<LanguageManager.LangType, string> LangCodeForAPIDict = new Dictionary<LanguageManager.LangType, string>
	{
		{
			LanguageManager.LangType.English,
			"en-US"
		},
		{
			LanguageManager.LangType.TraditionalChinese,
			"zh-HK"
		},
		{
			LanguageManager.LangType.SimplifiedChinese,
			"zh-CN"
		},
		{
			LanguageManager.LangType.Spanish,
			"es-MX"
		},
		{
			LanguageManager.LangType.Thai,
			"th-TH"
		},
		{
			LanguageManager.LangType.Korean,
			"ko-KR"
		}
	};

	private static Dictionary<LanguageManager.LangType, string> LangCodeForWebDict = new Dictionary<LanguageManager.LangType, string>
	{
		{
			LanguageManager.LangType.English,
			"en-us"
		},
		{
			LanguageManager.LangType.TraditionalChinese,
			"zh-hk"
		},
		{
			LanguageManager.LangType.SimplifiedChinese,
			"cn"
		},
		{
			LanguageManager.LangType.Spanish,
			"es-mx"
		},
		{
			LanguageManager.LangType.Thai,
			"th-th"
		},
		{
			LanguageManager.LangType.Korean,
			"ko-kr"
		}
	};

	private static Dictionary<LanguageManager.LangType, string> LangCodeForForgetPasswordDict = new Dictionary<LanguageManager.LangType, string>
	{
		{
			LanguageManager.LangType.English,
			"en_us"
		},
		{
			LanguageManager.LangType.TraditionalChinese,
			"zh_hk"
		},
		{
			LanguageManager.LangType.SimplifiedChinese,
			"zh_cn"
		},
		{
			LanguageManager.LangType.Spanish,
			"es_mx"
		},
		{
			LanguageManager.LangType.Thai,
			"th_th"
		},
		{
			LanguageManager.LangType.Korean,
			"ko_kr"
		}
	};

	private static Dictionary<LanguageManager.LangType, string> LangCodeForTNCPPDict = new Dictionary<LanguageManager.LangType, string>
	{
		{
			LanguageManager.LangType.English,
			"en_US"
		},
		{
			LanguageManager.LangType.TraditionalChinese,
			"zh_HK"
		},
		{
			LanguageManager.LangType.SimplifiedChinese,
			"zh_CN"
		},
		{
			LanguageManager.LangType.Spanish,
			"es_MX"
		},
		{
			LanguageManager.LangType.Thai,
			"th_TH"
		},
		{
			LanguageManager.LangType.Korean,
			"ko_KR"
		}
	};

	private static Dictionary<LanguageManager.LangType, string> ShortLangCodeDict = new Dictionary<LanguageManager.LangType, string>
	{
		{
			LanguageManager.LangType.English,
			"en"
		},
		{
			LanguageManager.LangType.TraditionalChinese,
			"tc"
		},
		{
			LanguageManager.LangType.SimplifiedChinese,
			"sc"
		},
		{
			LanguageManager.LangType.Spanish,
			"es"
		},
		{
			LanguageManager.LangType.Thai,
			"th"
		},
		{
			LanguageManager.LangType.Korean,
			"kr"
		}
	};

	/// <summary>
	/// The static code getters read this through Singleton&lt;LanguageManager&gt;.Instance rather
	/// than through a parameter.
	/// </summary>
	private LanguageManager.LangType curLang;

	/// <summary>
	/// Holds the raw text of a loaded table, and GetFont asks every font it returns to rasterize
	/// these characters.
	/// </summary>
	private string txtAssetContent = "";

	public static event System.Action onLangChangeEvent;

	public LanguageManager.LangType Lang
	{
		get
		{
			return this.curLang;
		}
		set
		{
			// The event fires only on a real change, but GameSetting.Language is written on every
			// set, even when the value repeats.
			bool flag = false;
			if (this.curLang != value)
			{
				flag = true;
			}
			this.curLang = value;
			if (flag && LanguageManager.onLangChangeEvent != null)
			{
				LanguageManager.onLangChangeEvent();
			}
			GameSetting.Language = this.curLang;
		}
	}

	/// <summary>
	/// curLang is taken from GameSetting before any table loads. Each table loads independently,
	/// and a failure is only logged, leaving that language absent from languagesSelection.
	/// </summary>
	private void Awake()
	{
		this.curLang = GameSetting.Language;
		if (!this.LoadLanguageFile("Localization/LangString_en", LanguageManager.LangType.English))
		{
			LogableMonoBahaviour.CPLOG_Important(" Fail to load language = " + LanguageManager.LangType.English, Log.Category.General);
		}
		if (!this.LoadLanguageFile("Localization/LangString_tc", LanguageManager.LangType.TraditionalChinese))
		{
			LogableMonoBahaviour.CPLOG_Important(" Fail to load language = " + LanguageManager.LangType.TraditionalChinese, Log.Category.General);
		}
		if (!this.LoadLanguageFile("Localization/LangString_sc", LanguageManager.LangType.SimplifiedChinese))
		{
			LogableMonoBahaviour.CPLOG_Important(" Fail to load language = " + LanguageManager.LangType.SimplifiedChinese, Log.Category.General);
		}
		if (!this.LoadLanguageFile("Localization/LangString_es", LanguageManager.LangType.Spanish))
		{
			LogableMonoBahaviour.CPLOG_Important(" Fail to load language = " + LanguageManager.LangType.Spanish, Log.Category.General);
		}
		if (!this.LoadLanguageFile("Localization/LangString_th", LanguageManager.LangType.Thai))
		{
			LogableMonoBahaviour.CPLOG_Important(" Fail to load language = " + LanguageManager.LangType.Thai, Log.Category.General);
		}
		if (!this.LoadLanguageFile("Localization/LangString_kr", LanguageManager.LangType.Korean))
		{
			LogableMonoBahaviour.CPLOG_Important(" Fail to load language = " + LanguageManager.LangType.Korean, Log.Category.General);
		}
	}

	/// <summary>
	/// Expects a root Data element holding D elements, each with Key and String attributes. Returns
	/// false only for a missing asset; a D element lacking either attribute throws
	/// NullReferenceException, and a repeated Key, or a second load for the same langType, throws
	/// ArgumentException from Dictionary.Add.
	/// </summary>
	private bool LoadLanguageFile(string filename, LanguageManager.LangType langType)
	{
		TextAsset textAsset = Resources.Load(filename) as TextAsset;
		if (textAsset == null)
		{
			LogableMonoBahaviour.CPLOG_Normal("Fail to load the text Asset. Asset name = " + filename, Log.Category.General);
			return false;
		}
		// Overwritten on each call, so after Awake it holds the text of the last table that
		// loaded.
		this.txtAssetContent = textAsset.ToString();
		XmlReader xmlReader = XmlReader.Create(new StringReader(textAsset.text));
		if (xmlReader == null)
		{
			LogableMonoBahaviour.CPLOG_Normal("Fail to create XmlReader. Asset name = " + filename, Log.Category.General);
			return false;
		}
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.Load(xmlReader);
		this.languagesSelection.Add(langType, new Dictionary<string, string>());
		XmlNodeList elementsByTagName = xmlDocument["Data"].GetElementsByTagName("D");
		for (int i = 0; i < elementsByTagName.Count; i++)
		{
			this.languagesSelection[langType].Add(elementsByTagName[i].Attributes["Key"].Value, elementsByTagName[i].Attributes["String"].Value);
		}
		return true;
	}

	/// <summary>
	/// Gives the root language when falling back is allowed, otherwise Undefined, which the code
	/// getters turn into null.
	/// </summary>
	private static LanguageManager.LangType GetFallbackLang(bool hasFallback)
	{
		if (hasFallback)
		{
			return GameSetting.GetRootLanguage();
		}
		return LanguageManager.LangType.Undefined;
	}

	public static string GetCurrentLangCodeForAPI(bool hasFallback = true)
	{
		return LanguageManager.GetLangCodeForAPI(Singleton<LanguageManager>.Instance.curLang, hasFallback);
	}

	/// <summary>
	/// Recursion is at most one level deep because the retry passes hasFallback false. Trace for
	/// Portuguese, which has no entry: the lookup misses and retries with the root language; if the
	/// root is also missing, that retry asks for Undefined and returns null.
	/// </summary>
	private static string GetLangCodeForAPI(LanguageManager.LangType langType, bool hasFallback = true)
	{
		if (langType == LanguageManager.LangType.Undefined)
		{
			return null;
		}
		if (LanguageManager.LangCodeForAPIDict.ContainsKey(langType))
		{
			return LanguageManager.LangCodeForAPIDict[langType];
		}
		return LanguageManager.GetLangCodeForAPI(LanguageManager.GetFallbackLang(hasFallback), false);
	}

	/// <summary>
	/// Matching is exact and case-sensitive, so "en-US" gives English but "en-us" gives Undefined.
	/// </summary>
	public static LanguageManager.LangType GetLangTypeByLangCodeForAPI(string langCodeForAPI)
	{
		foreach (KeyValuePair<LanguageManager.LangType, string> keyValuePair in LanguageManager.LangCodeForAPIDict)
		{
			if (keyValuePair.Value == langCodeForAPI)
			{
				return keyValuePair.Key;
			}
		}
		return LanguageManager.LangType.Undefined;
	}

	public static string GetCurrentLangCodeForWeb(bool hasFallback = true)
	{
		return LanguageManager.GetLangCodeForWeb(Singleton<LanguageManager>.Instance.curLang, hasFallback);
	}

	private static string GetLangCodeForWeb(LanguageManager.LangType langType, bool hasFallback = true)
	{
		if (langType == LanguageManager.LangType.Undefined)
		{
			return null;
		}
		if (LanguageManager.LangCodeForWebDict.ContainsKey(langType))
		{
			return LanguageManager.LangCodeForWebDict[langType];
		}
		return LanguageManager.GetLangCodeForWeb(LanguageManager.GetFallbackLang(hasFallback), false);
	}

	public static string GetCurrentLangCodeForForgetPassword(bool hasFallback = true)
	{
		return LanguageManager.GetLangCodeForForgetPassword(Singleton<LanguageManager>.Instance.curLang, hasFallback);
	}

	private static string GetLangCodeForForgetPassword(LanguageManager.LangType langType, bool hasFallback = true)
	{
		if (langType == LanguageManager.LangType.Undefined)
		{
			return null;
		}
		if (LanguageManager.LangCodeForForgetPasswordDict.ContainsKey(langType))
		{
			return LanguageManager.LangCodeForForgetPasswordDict[langType];
		}
		return LanguageManager.GetLangCodeForForgetPassword(LanguageManager.GetFallbackLang(hasFallback), false);
	}

	/// <summary>
	/// Public and taking any language, as GetShortLangCode does; both follow the same one-retry
	/// fallback as the private getters.
	/// </summary>
	public static string GetLangCodeForTNCPP(LanguageManager.LangType langType, bool hasFallback = true)
	{
		if (langType == LanguageManager.LangType.Undefined)
		{
			return null;
		}
		if (LanguageManager.LangCodeForTNCPPDict.ContainsKey(langType))
		{
			return LanguageManager.LangCodeForTNCPPDict[langType];
		}
		return LanguageManager.GetLangCodeForTNCPP(LanguageManager.GetFallbackLang(hasFallback), false);
	}

	public static string GetShortLangCode(LanguageManager.LangType langType, bool hasFallback = true)
	{
		if (langType == LanguageManager.LangType.Undefined)
		{
			return null;
		}
		if (LanguageManager.ShortLangCodeDict.ContainsKey(langType))
		{
			return LanguageManager.ShortLangCodeDict[langType];
		}
		return LanguageManager.GetShortLangCode(LanguageManager.GetFallbackLang(hasFallback), false);
	}

	public Font GetFont()
	{
		return this.GetFont(this.curLang);
	}

	/// <summary>
	/// Portuguese and Undefined match no case and keep the default font, and Korean shares the
	/// TraditionalChinese font. The font is loaded from Resources/Font on every call; if it is
	/// missing, the cast yields null and RequestCharactersInTexture throws NullReferenceException.
	/// </summary>
	public Font GetFont(LanguageManager.LangType langType)
	{
		string text = "Nunito-SemiBold";
		switch (langType)
		{
		case LanguageManager.LangType.English:
			text = "Nunito-SemiBold";
			break;
		case LanguageManager.LangType.TraditionalChinese:
			text = "chinese_font";
			break;
		case LanguageManager.LangType.SimplifiedChinese:
			text = "Tensentype-JiaLiZhongYuanJ";
			break;
		case LanguageManager.LangType.Thai:
			text = "NotoSansThai-Regular";
			break;
		case LanguageManager.LangType.Spanish:
			text = "NotoSans-Regular";
			break;
		case LanguageManager.LangType.Korean:
			text = "chinese_font";
			break;
		}
		Font font = Resources.Load("Font/" + text) as Font;
		// Requests glyphs for every character of txtAssetContent, whatever langType is, so those
		// characters are rasterized into the font texture ahead of use.
		font.RequestCharactersInTexture(this.txtAssetContent);
		LogableMonoBahaviour.CPLOG_Trace(string.Concat(new object[]
		{
			"fontName = ",
			text,
			" requestFont = ",
			font
		}), Log.Category.General);
		return font;
	}

	public string GetWord(string key, string[] replacingStrArr = null, bool isParamsDictStrKey = false)
	{
		return this.GetWord(this.curLang, key, replacingStrArr, isParamsDictStrKey);
	}

	/// <summary>
	/// A missing table or key falls back to the root language. Recursion stops within one step: the
	/// root-language call either finds the key or, because langType then equals the root, logs and
	/// returns an empty string. Example: with English as root, Thai missing key "X" retries in
	/// English, and English missing "X" returns "".
	/// </summary>
	public string GetWord(LanguageManager.LangType langType, string key, string[] replacingStrArr = null, bool isParamsDictStrKey = false)
	{
		bool flag = false;
		if (!this.languagesSelection.ContainsKey(langType))
		{
			Debug.LogError("The localization xml file does not exist. LangType : " + langType);
			flag = true;
		}
		else if (!this.languagesSelection[langType].ContainsKey(key))
		{
			Debug.LogWarning(string.Concat(new string[]
			{
				"The localization xml file does not contain required LangKey. LangType : ",
				langType.ToString(),
				" ; LangKey : ",
				key
			}));
			flag = true;
		}
		if (flag)
		{
			LanguageManager.LangType rootLanguage = GameSetting.GetRootLanguage();
			if (langType == rootLanguage)
			{
				Debug.LogError(string.Concat(new string[]
				{
					"Error when getting LangKey. LangType : ",
					langType.ToString(),
					" ; LangKey : ",
					key,
					" Return empty string."
				}));
				return "";
			}
			return this.GetWord(rootLanguage, key, replacingStrArr, isParamsDictStrKey);
		}
		else
		{
			if (replacingStrArr != null)
			{
				// Each parameter is itself a key here; it is translated in the current language,
				// not in langType, and written back into the caller's array.
				if (isParamsDictStrKey)
				{
					for (int i = 0; i < replacingStrArr.Length; i++)
					{
						replacingStrArr[i] = this.GetWord(replacingStrArr[i], null, false);
					}
				}
				// The '~' conversion runs before the parameters go to GameUtil.CPStringReplace, so
				// any '~' inside replacement text is not converted here.
				return GameUtil.CPStringReplace(this.AddLineBreakFromKey(this.languagesSelection[langType][key] ?? ""), replacingStrArr);
			}
			return this.AddLineBreakFromKey(this.languagesSelection[langType][key] ?? "");
		}
	}

	/// <summary>
	/// Despite the parameter name, this receives the localized value; each '~' becomes a newline,
	/// so "Line one~Line two" shows on two lines.
	/// </summary>
	private string AddLineBreakFromKey(string key)
	{
		if (key.Contains("~"))
		{
			key = key.Replace('~', '\n');
		}
		return key;
	}

	/// <summary>
	/// Applies the same conversion to text not taken from the tables; a null argument throws on
	/// Contains.
	/// </summary>
	public string AddLineBreakFromString(string stringValue)
	{
		if (stringValue.Contains("~"))
		{
			stringValue = stringValue.Replace('~', '\n');
		}
		return stringValue;
	}

	/// <summary>
	/// The font is resolved once for the current language and set on every label before its text.
	/// Labels without an entry in labelToParamsDict get no parameters, and isParamsDictStrKey
	/// applies to all labels alike.
	/// </summary>
	public void SetWord(Dictionary<Text, string> labelToKeyDict, Dictionary<Text, string[]> labelToParamsDict = null, bool isParamsDictStrKey = false)
	{
		Font font = this.GetFont();
		foreach (KeyValuePair<Text, string> current in labelToKeyDict)
		{
			current.Key.font = font;
			string[] array = (labelToParamsDict != null && labelToParamsDict.ContainsKey(current.Key)) ? labelToParamsDict[current.Key] : null;
			string word = this.GetWord(current.Value, array, isParamsDictStrKey);
			current.Key.text = word;
		}
	}

	/// <summary>
	/// English and both Chinese variants are always offered; Spanish, Thai and Korean only in the
	/// LearningCenter game mode. Portuguese is never listed.
	/// </summary>
	public List<LanguageManager.LangType> GetSupportedLangType()
	{
		List<LanguageManager.LangType> list = new List<LanguageManager.LangType>();
		list.Add(LanguageManager.LangType.English);
		list.Add(LanguageManager.LangType.TraditionalChinese);
		list.Add(LanguageManager.LangType.SimplifiedChinese);
		if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
		{
			list.Add(LanguageManager.LangType.Spanish);
			list.Add(LanguageManager.LangType.Thai);
			list.Add(LanguageManager.LangType.Korean);
		}
		return list;
	}

	/// <summary>
	/// For the Chinese variants and Korean, this joins number, YEAR word, number, MONTH word,
	/// number and DAY word with no padding, so month 3 and day 5 appear as 3 and 5. Other languages
	/// use the "MMM d, yyyy" pattern, whose month abbreviation follows the current thread culture
	/// rather than curLang.
	/// </summary>
	public string GetLocalizedDateString(System.DateTime dateTime)
	{
		LanguageManager.LangType langType = this.curLang;
		switch (langType)
		{
		case LanguageManager.LangType.TraditionalChinese:
		case LanguageManager.LangType.SimplifiedChinese:
		case LanguageManager.LangType.Korean:
		{
			int year = dateTime.Year;
			int month = dateTime.Month;
			int day = dateTime.Day;
			return string.Concat(new string[]
			{
				year.ToString(),
				this.GetWord("YEAR", null, false),
				month.ToString(),
				this.GetWord("MONTH", null, false),
				day.ToString(),
				this.GetWord("DAY", null, false)
			});
		}
		default:
			return dateTime.ToString("MMM d, yyyy");
		}
	}

	/// <summary>
	/// The singular key is chosen when isSingularUnitOnly is set or the value is exactly 1: 1 hour
	/// gives HOUR, 3 gives HOURS, and 0 also gives the plural.
	/// </summary>
	public string GetLocalizedDateTimeInUnit(GameManager.DateTimeDisplayUnit displayUnit, int displayValueInUnit, bool isSingularUnitOnly = false, string numberCustomColorCode = null)
	{
		bool flag = true;
		if (!isSingularUnitOnly && displayValueInUnit != 1)
		{
			flag = false;
		}
		string text = null;
		switch (displayUnit)
		{
		case GameManager.DateTimeDisplayUnit.Minute:
			text = (flag ? "MIN" : "MINS");
			break;
		case GameManager.DateTimeDisplayUnit.Hour:
			text = (flag ? "HOUR" : "HOURS");
			break;
		case GameManager.DateTimeDisplayUnit.Day:
			text = (flag ? "DAY" : "DAYS");
			break;
		}
		string text2 = displayValueInUnit.ToString();
		if (!string.IsNullOrEmpty(numberCustomColorCode))
		{
			// Wraps only the number in a rich-text color tag; code "#FF0000" with value 3 gives
			// <color='#FF0000'>3</color>.
			text2 = "<color='{1}'>{2}</color>".Replace("{1}", numberCustomColorCode).Replace("{2}", text2);
		}
		if (text != null)
		{
			return text2 + " " + this.GetWord(text, null, false);
		}
		// Reached for units other than minute, hour and day, which leave text null, so only the
		// number is returned.
		Debug.LogError("No displayUnitKey. Return fallback case. Please check.");
		return text2;
	}

	/// <summary>
	/// Undefined (-1) marks an absent language and makes every code getter return null. Portuguese
	/// has no table, code, font case or file, so it resolves through the fallbacks.
	/// </summary>
	public enum LangType
	{
		Undefined = -1,
		English = 0,
		TraditionalChinese = 1,
		SimplifiedChinese = 2,
		Spanish = 3,
		Portuguese = 4,
		Thai = 5,
		Korean = 6
	}
}
