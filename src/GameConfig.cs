/*
 * Keeps the app's runtime settings in UnityEngine.PlayerPrefs, so every getter reads the stored
 * value afresh and the values survive restarts. The setters are private: SetRuntimeCPGameConfig
 * and SetRuntimeGameConfig are the only writers, and each copies a different group of fields from
 * one GameConfigSet. Applying a full set therefore takes both calls. Keys that have never been
 * written fall back to an empty string, to null for AnalyticsTracker, or to the enum member with
 * value 0.
 */
using System.Collections.Generic;

/// <summary>
/// GameConfig.cs: 定義適用於遊戲的參數的設定方式
/// </summary>

public static class GameConfig
{
	/// <summary>
	/// 將 GameConfigSet 中定義的設定套用到本機
	/// </summary>
	/// <param name="gameConfigSet">Game configuration set.</param>
	public static void SetRuntimeCPGameConfig(GameConfigSet gameConfigSet)
	{
		//Current CP lib API
		OverrideBundleId = gameConfigSet.overrideBundleId;
		// These assignments are independent of one another, and each one writes a PlayerPrefs key
		// straight away.
		Environment = gameConfigSet.environment;
		BaseURL = gameConfigSet.baseURL;
		PLLogURL = gameConfigSet.plLogURL;
		AnalyticsType = gameConfigSet.analyticsType;
		AnalyticsTracker = gameConfigSet.analyticsTracker;
		AndroidAppPlatform = gameConfigSet.androidAppPlatform;
		IsUseAssetBundle = gameConfigSet.isUseAssetBundle;
	}
    
    #region GameConfig Properties
    
    public static string OverrideBundleId
	{
		get
		{
			return UnityEngine.PlayerPrefs.GetString("CP_OVERRIDE_BUNDLE_ID", "");
		}
		private set
		{
			UnityEngine.PlayerPrefs.SetString("CP_OVERRIDE_BUNDLE_ID", value);
		}
	}

	/// <summary>
	/// Enum-backed settings are stored as their int value and cast back when read. A stored number
	/// with no matching member still casts without error.
	/// </summary>
	public static GameConfigEnum.Environment Environment
	{
		get
		{
			return (GameConfigEnum.Environment)UnityEngine.PlayerPrefs.GetInt("CP_ENVIRONMENT", 0);
		}
		private set
		{
			int environmentInt = (int)value;
			UnityEngine.PlayerPrefs.SetInt("CP_ENVIRONMENT", environmentInt);
		}
	}

	public static string BaseURL
	{
		get
		{
			return UnityEngine.PlayerPrefs.GetString("CP_BASE_URL", "");
		}
		private set
		{
			UnityEngine.PlayerPrefs.SetString("CP_BASE_URL", value);
		}
	}
	
	public static string PLLogURL
	{
		get
		{
			return UnityEngine.PlayerPrefs.GetString("CP_PLLOG_URL", "");
		}
		private set
		{
			UnityEngine.PlayerPrefs.SetString("CP_PLLOG_URL", value);
		}
	}

	public static GameConfigEnum.AnalyticsType AnalyticsType
	{
		get
		{
			return (GameConfigEnum.AnalyticsType)UnityEngine.PlayerPrefs.GetInt("CP_ANALYTICS_TYPE", 0);
		}
		private set
		{
			int analyticsTypeInt = (int)value;
			UnityEngine.PlayerPrefs.SetInt("CP_ANALYTICS_TYPE", analyticsTypeInt);
		}
	}

	public static string AnalyticsTracker
	{
		get
		{
			// Unlike the other string settings, this one defaults to null rather than "" when the
			// key is missing.
			return UnityEngine.PlayerPrefs.GetString("CP_ANALYTICS_TRACKER", null);
		}
		private set
		{
			UnityEngine.PlayerPrefs.SetString("CP_ANALYTICS_TRACKER", value);
		}
	}

	public static GameConfigEnum.AndroidAppPlatform AndroidAppPlatform
	{
		get
		{
			return (GameConfigEnum.AndroidAppPlatform)UnityEngine.PlayerPrefs.GetInt("CP_ANDROID_APP_PLATFORM", 0);
		}
		private set
		{
			int androidAppPlatformInt = (int)value;
			UnityEngine.PlayerPrefs.SetInt("CP_ANDROID_APP_PLATFORM", androidAppPlatformInt);
		}
	}
	
	/// <summary>
	/// Only these three platforms have a string. Looking up any other AndroidAppPlatform value
	/// throws KeyNotFoundException.
	/// </summary>
	private static Dictionary<GameConfigEnum.AndroidAppPlatform, string> AndroidAppPlatformStringDict = new Dictionary<GameConfigEnum.AndroidAppPlatform, string>
	{
		{GameConfigEnum.AndroidAppPlatform.GooglePlay, "aos_google"},
		{GameConfigEnum.AndroidAppPlatform.SJ_QQ, "aos_baidu"},
		{GameConfigEnum.AndroidAppPlatform.Amazon, "aos_amazon"}
	};
	
	public static string GetAndroidAppPlatformString(GameConfigEnum.AndroidAppPlatform androidAppPlatform)
	{
		return AndroidAppPlatformStringDict[androidAppPlatform];
	}

	public static string GetCurrentAndroidAppPlatformString()
	{
		// This uses the stored platform, so it throws if the stored value is not one of the
		// dictionary's three keys, for example when it has never been set and 0 is not among them.
		return AndroidAppPlatformStringDict[AndroidAppPlatform];
	}
	
	public static bool IsUseAssetBundle
	{
		get
		{
			// A stored value other than 1 reads as false.
			return UnityEngine.PlayerPrefs.GetInt("IS_USE_ASSET_BUNDLE", 0) == 1;
		}
		private set
		{
			UnityEngine.PlayerPrefs.SetInt("IS_USE_ASSET_BUNDLE", value == true ? 1 : 0);
		}
	}

	#endregion

	#region CG / CC Game Config

	public static GameConfigEnum.GameMode GameMode
	{
		get
		{
			return (GameConfigEnum.GameMode)UnityEngine.PlayerPrefs.GetInt("GAME_CONFIG_GAME_MODE", 0);
		}
		private set
		{
			int environmentInt = (int)value;
			UnityEngine.PlayerPrefs.SetInt("GAME_CONFIG_GAME_MODE", environmentInt);
		}
	}

	public static string CodingGalaxyWebBaseURL
	{
		get
		{
			return UnityEngine.PlayerPrefs.GetString("CODING_GALAXY_WEB_BASE_URL", "");
		}
		private set
		{
			UnityEngine.PlayerPrefs.SetString("CODING_GALAXY_WEB_BASE_URL", value);
		}
	}
	
	public static string SocketURL
	{
		get
		{
			return UnityEngine.PlayerPrefs.GetString("SOCKET_URL", "");
		}
		private set
		{
			UnityEngine.PlayerPrefs.SetString("SOCKET_URL", value);
		}
	}

	public static string ClassmindURL
	{
		get
		{
			return UnityEngine.PlayerPrefs.GetString("CLASSMIND_URL", "");
		}
		private set
		{
			UnityEngine.PlayerPrefs.SetString("CLASSMIND_URL", value);
		}
	}

	public static GameConfigEnum.SocketTransportType SocketTransportType
	{
		get
		{
			return (GameConfigEnum.SocketTransportType)UnityEngine.PlayerPrefs.GetInt("SOCKET_TRANSPORT_TYPE", 0);
		}
		private set
		{
			int socketTransportTypeInt = (int)value;
			UnityEngine.PlayerPrefs.SetInt("SOCKET_TRANSPORT_TYPE", socketTransportTypeInt);
		}
	}

	public static GameConfigEnum.Region Region
	{
		get
		{
			return (GameConfigEnum.Region)UnityEngine.PlayerPrefs.GetInt("GAME_CONFIG_REGION", 0);
		}
		private set
		{
			int regionInt = (int)value;
			UnityEngine.PlayerPrefs.SetInt("GAME_CONFIG_REGION", regionInt);
		}
	}


	/// <summary>
	/// Applies the game-side half of a set; SetRuntimeCPGameConfig applies the rest.
	/// </summary>
	public static void SetRuntimeGameConfig(GameConfigSet gameConfigSet)
	{
		GameMode = gameConfigSet.gameMode;
		CodingGalaxyWebBaseURL = gameConfigSet.codingGalaxyWebBaseURL;
		SocketURL = gameConfigSet.socketURL;
		SocketTransportType = gameConfigSet.socketTransportType;
		Region = gameConfigSet.region;

		// An empty classmindURL leaves the previously stored ClassmindURL in place. For example,
		// applying the LC production set and then the MERS dev set (whose value is "") keeps the
		// LC production value.
		if (!string.IsNullOrEmpty(gameConfigSet.classmindURL))
		{
			ClassmindURL = gameConfigSet.classmindURL;
		}
	}

	/// <summary>
	/// Maps the stored GameMode to the mode string sent to the API. JumpStart, and any mode without
	/// a case such as Classroom, gives "".
	/// </summary>
	public static string GetRuntimeGameModeStringForAPI()
	{
		switch(GameMode)
		{
		case GameConfigEnum.GameMode.JumpStart:
			return "";
		case GameConfigEnum.GameMode.LearningCenter:
			// The program-type checks run in order and the first match wins. A LearningCenter
			// program type that matches none of them gives "lc".
			if(Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer)
			{
				return "lc-explorer-program";
			}

			if(Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode)
			{
				return "lc-hour-of-code";
			}

			if(Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.LearningKit)
			{
				return "lc-learning-kit";
			}
				
            if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.CodingParty)
            {
                return GameDataConstant.codingPartyKey2019;
            }

			return "lc";
		case GameConfigEnum.GameMode.MERS:
			return "mers";
		default:
			return "";
		}
	}

	/// <summary>
	/// Only LearningCenter gets a source tag; every other mode gets "".
	/// </summary>
	public static string GetRuntimeSourceTagForExternalURLCallLog ()
	{
		GameConfigEnum.GameMode gameMode = GameMode;

		if (gameMode == GameConfigEnum.GameMode.LearningCenter)
		{
			return "coding-galaxy-app";
		}
		else
		{
			return "";
		}
	}

	#endregion
}
