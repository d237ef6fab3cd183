/// <summary>
/// GameConfigSet.cs: 定義一套遊戲需要的參數。
/// 所有 GameConfigSet 的宣告會放在 GameConfigSetManager 中。
/// </summary>

public class GameConfigSet : Dallatix.GameConfiguration.GameConfigSetBase
{
	/// <summary>
	/// These five fields, together with classmindURL, are the ones that SetRuntimeGameConfig reads.
	/// The other values the constructor assigns are declared on the base class.
	/// </summary>
	public string codingGalaxyWebBaseURL;
	public string socketURL;

	public GameConfigEnum.GameMode gameMode;
	public GameConfigEnum.SocketTransportType socketTransportType;
    public GameConfigEnum.Region region;
	
	// Optional Input
	public string classmindURL = "";

	/// <summary>
	/// Leaves the strings null and the enums at value 0. classmindURL stays "", which
	/// SetRuntimeGameConfig treats as "keep the stored value".
	/// </summary>
	public GameConfigSet()
	{
	}

	/// <summary>
	/// Callers pass every argument by position. Most of the string parameters are adjacent
	/// (baseURL, codingGalaxyWebBaseURL, socketURL, plLogURL), so swapping two of them still
	/// compiles and silently stores the wrong endpoint.
	/// </summary>
	public GameConfigSet(
		string gameConfigSetName, 
		string overrideBundleId,
		GameConfigEnum.Environment environment,
		string baseURL,
		string codingGalaxyWebBaseURL,
		string socketURL,
		string plLogURL,
		GameConfigEnum.AnalyticsType analyticsType,
		string analyticsTracker,
		GameConfigEnum.AndroidAppPlatform androidAppPlatform,
		GameConfigEnum.GameMode gameMode,
		GameConfigEnum.SocketTransportType socketTransportType,
		string hockeyAppIdAndroid,
		string hockeyAppSecretAndroid,
		string hockeyAppIdIOS,
		string hockeyAppSecretIOS,
		bool isUseAssetBundle,
		string classmindURL,
        GameConfigEnum.Region region)
	{
		this.gameConfigSetName = gameConfigSetName;
		this.overrideBundleId = overrideBundleId;
		this.environment = environment;
		this.baseURL = baseURL;
		this.codingGalaxyWebBaseURL = codingGalaxyWebBaseURL;
		this.plLogURL = plLogURL;
		this.analyticsType = analyticsType;
		this.analyticsTracker = analyticsTracker;
		this.androidAppPlatform = androidAppPlatform;
		this.gameMode = gameMode;
		this.socketURL = socketURL;
		this.socketTransportType = socketTransportType;
		this.hockeyAppIdAndroid = hockeyAppIdAndroid;
		this.hockeyAppSecretAndroid = hockeyAppSecretAndroid;
		this.hockeyAppIdIOS = hockeyAppIdIOS;
		this.hockeyAppSecretIOS = hockeyAppSecretIOS;
		this.isUseAssetBundle = isUseAssetBundle;
		this.classmindURL = classmindURL;
        this.region = region;
	}
}
