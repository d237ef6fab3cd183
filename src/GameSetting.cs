/*
 * Reads and writes the player's language, sound-effect and music choices in Unity PlayerPrefs
 * under the keys "SETTING_LANG", "SETTING_SFX" and "SETTING_BGM". Each value is read fresh from
 * PlayerPrefs on every get, so there is no cached state in the class. On the first read with no
 * stored language, a default is chosen from the device language and the game mode, and it is saved
 * right away.
 */
using Dallatix;
using UnityEngine;

public class GameSetting : LogableClass
{
	/// <summary>
	/// Root language by game mode: MERS gets TraditionalChinese and every other mode gets English;
	/// Language falls back to this when the device language is not handled.
	/// </summary>
	public static LanguageManager.LangType GetRootLanguage()
    {
        if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
            return LanguageManager.LangType.TraditionalChinese;

        return LanguageManager.LangType.English;
    }

    // Default language setup base on the local language
    public static LanguageManager.LangType Language
    {
        get
        {
            // The stored int is cast straight back to LangType, so the enum's numeric values must
            // stay stable across builds or saved choices will map to other languages.
            if (PlayerPrefs.HasKey("SETTING_LANG"))
                return (LanguageManager.LangType)PlayerPrefs.GetInt("SETTING_LANG");
            else
            {
                // Fall back to the root language of the game mode
                LanguageManager.LangType defaultLang = GetRootLanguage();
                // English and both Chinese scripts are recognised in every game mode; the
                // remaining languages are only recognised in certain modes.
                SystemLanguage systemLang = Application.systemLanguage;
                switch (systemLang)
                {
                    case SystemLanguage.English:
                        defaultLang = LanguageManager.LangType.English;
                        break;

                    case SystemLanguage.ChineseSimplified:
                        defaultLang = LanguageManager.LangType.SimplifiedChinese;
                        break;

                    case SystemLanguage.ChineseTraditional:
                        defaultLang = LanguageManager.LangType.TraditionalChinese;
                        break;

                    // Unmatched languages keep the root language. For example, Portuguese gives
                    // Portuguese in JumpStart, but in LearningCenter it is not listed and stays
                    // English, and any language in MERS mode stays TraditionalChinese.
                    default:
                        switch (GameConfig.GameMode)
                        {
                            case GameConfigEnum.GameMode.JumpStart:
                                {
                                    switch (systemLang)
                                    {
                                        case SystemLanguage.Portuguese:
                                            defaultLang = LanguageManager.LangType.Portuguese;
                                            break;

                                        case SystemLanguage.Spanish:
                                            defaultLang = LanguageManager.LangType.Spanish;
                                            break;
                                    }
                                }
                                break;
                            case GameConfigEnum.GameMode.LearningCenter:
                                {
                                    switch (systemLang)
                                    {
                                        case SystemLanguage.Spanish:
                                            defaultLang = LanguageManager.LangType.Spanish;
                                            break;

                                        case SystemLanguage.Thai:
                                            defaultLang = LanguageManager.LangType.Thai;
                                            break;

                                        case SystemLanguage.Korean:
                                            defaultLang = LanguageManager.LangType.Korean;
                                            break;
                                    }
                                }
                                break;
                        }
                        break;
                }
                // Saving the chosen default means later reads take the HasKey branch, so a change
                // of device language after the first read no longer affects the result.
                PlayerPrefs.SetInt("SETTING_LANG", (int)defaultLang);
                return defaultLang;
            }
        }

        // Writes the enum as its int value without checking it against the LangType members.
        set
        {
            PlayerPrefs.SetInt("SETTING_LANG", (int)value);
        }
    }

    public static bool SFX
    {
        get
        {
            // A missing key counts as on, and any stored int other than 1 reads as off.
            if (PlayerPrefs.HasKey("SETTING_SFX"))
                return PlayerPrefs.GetInt("SETTING_SFX") == 1;
            else
                return true;
        }

        set
        {
            // Stored as 1 for on and 0 for off, matching the getter's comparison with 1.
            if (value)
            {
                PlayerPrefs.SetInt("SETTING_SFX", 1);
            }
            else
            {
                PlayerPrefs.SetInt("SETTING_SFX", 0);
            }
        }
    }

    public static bool BGM
    {
        get
        {
            // Same scheme as SFX: a missing key means on, and only a stored 1 reads as on.
            if (PlayerPrefs.HasKey("SETTING_BGM"))
                return PlayerPrefs.GetInt("SETTING_BGM") == 1;
            else
                return true;
        }

        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("SETTING_BGM", 1);
            }
            else
            {
                PlayerPrefs.SetInt("SETTING_BGM", 0);
            }
        }
    }
}
