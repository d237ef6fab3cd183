/// <summary>
/// GameConfigSetManager.cs: 管理所有會使用到的 GameConfigSet。
/// 若要新增 GameConfigSet 必須要宣告在這個檔案裡。
/// </summary>

public class GameConfigSetManager : Dallatix.GameConfiguration.GameConfigSetManagerBase
{
	#region GameConfigSet Declarations

	#region LC

	//LC+PL1
	private GameConfigSet gameConfigSet_LC_Dev_GooglePlay = new GameConfigSet(
		"Learning Center DEV",
		"com.example.coding",
		GameConfigEnum.Environment.Dev,
		"http://coding.dev.example",
		"http://website.dev.example",
		"http://ws.dev.example/socket.io/",
		"http://pixel.dev.example",
		GameConfigEnum.AnalyticsType.GoogleAnalytics,
		"<ANALYTICS_TRACKER_ID_DEV_LC>",
		GameConfigEnum.AndroidAppPlatform.GooglePlay,
		GameConfigEnum.GameMode.LearningCenter,
		GameConfigEnum.SocketTransportType.Polling,
		"<HOCKEYAPP_ID_ANDROID_DEV>",
		"<HOCKEYAPP_SECRET_ANDROID_DEV>",
		"<HOCKEYAPP_ID_IOS_DEV>",
		"<HOCKEYAPP_SECRET_IOS_DEV>",
		false,
		"http://teacher.dev.example",
        GameConfigEnum.Region.Global
		);

	//LC+PL1
	private GameConfigSet gameConfigSet_LC_Staging_GooglePlay = new GameConfigSet(
		"Learning Center Staging",
		"com.example.coding",
		GameConfigEnum.Environment.Staging,
		"http://coding.staging.example",
		"http://website.staging.example",
		"http://ws.staging.example/socket.io/",
		"http://pixel.staging.example",
		GameConfigEnum.AnalyticsType.GoogleAnalytics,
		"<ANALYTICS_TRACKER_ID_DEV_LC>",
		GameConfigEnum.AndroidAppPlatform.GooglePlay,
		GameConfigEnum.GameMode.LearningCenter,
		GameConfigEnum.SocketTransportType.Polling,
		"<HOCKEYAPP_ID_ANDROID_DEV>",
		"<HOCKEYAPP_SECRET_ANDROID_DEV>",
		"<HOCKEYAPP_ID_IOS_DEV>",
		"<HOCKEYAPP_SECRET_IOS_DEV>",
		false,
		"http://teacher.staging.example",
        GameConfigEnum.Region.Global
		);

	//LC+PL1
	private GameConfigSet gameConfigSet_LC_Prod_GooglePlay = new GameConfigSet(
		"Learning Center Production",
		"com.example.coding",
		GameConfigEnum.Environment.Prod,
		"https://coding.example",
		"https://website.example",
		"https://ws.example/socket.io/",
		"https://pixel.example",
		GameConfigEnum.AnalyticsType.GoogleAnalytics,
		"<ANALYTICS_TRACKER_ID_PROD_LC>",
		GameConfigEnum.AndroidAppPlatform.GooglePlay,
		GameConfigEnum.GameMode.LearningCenter,
		GameConfigEnum.SocketTransportType.WebSocket,
		"<HOCKEYAPP_ID_ANDROID_PROD_LC>",
		"<HOCKEYAPP_SECRET_ANDROID_PROD_LC>",
		"<HOCKEYAPP_ID_IOS_PROD_LC>",
		"<HOCKEYAPP_SECRET_IOS_PROD_LC>",
		false,
		"https://classroom.example",
        GameConfigEnum.Region.Global
		);

	#endregion

	#region MERS

	//MERS
	private GameConfigSet gameConfigSet_MERS_Dev_GooglePlay = new GameConfigSet(
		"Modern Publisher DEV",
		"com.example.coding.mers",
		GameConfigEnum.Environment.Dev,
		"http://mers.dev.example",
		"https://website.example",
		"http://mers-ws.dev.example/socket.io/",
		"http://pixel.dev.example",
		GameConfigEnum.AnalyticsType.GoogleAnalytics,
		"<ANALYTICS_TRACKER_ID_DEV_MERS>",
		GameConfigEnum.AndroidAppPlatform.GooglePlay,
		GameConfigEnum.GameMode.MERS,
		GameConfigEnum.SocketTransportType.Polling,
		"<HOCKEYAPP_ID_ANDROID_DEV>",
		"<HOCKEYAPP_SECRET_ANDROID_DEV>",
		"<HOCKEYAPP_ID_IOS_DEV>",
		"<HOCKEYAPP_SECRET_IOS_DEV>",
		false,
		"",
        GameConfigEnum.Region.Global
		);

	//MERS
	private GameConfigSet gameConfigSet_MERS_Staging_GooglePlay = new GameConfigSet(
		"Modern Publisher Staging",
		"com.example.coding.mers",
		GameConfigEnum.Environment.Staging,
		"http://mers.staging.example",
		"https://website.example",
		"http://mers-ws.staging.example/socket.io/",
		"http://pixel.staging.example",
		GameConfigEnum.AnalyticsType.GoogleAnalytics,
		"<ANALYTICS_TRACKER_ID_DEV_MERS>",
		GameConfigEnum.AndroidAppPlatform.GooglePlay,
		GameConfigEnum.GameMode.MERS,
		GameConfigEnum.SocketTransportType.Polling,
		"<HOCKEYAPP_ID_ANDROID_DEV>",
		"<HOCKEYAPP_SECRET_ANDROID_DEV>",
		"<HOCKEYAPP_ID_IOS_DEV>",
		"<HOCKEYAPP_SECRET_IOS_DEV>",
		false,
		"",
        GameConfigEnum.Region.Global
		);

	//MERS
	private GameConfigSet gameConfigSet_MERS_Prod_GooglePlay = new GameConfigSet(
		"Modern Publisher Production",
		"com.example.coding.mers",
		GameConfigEnum.Environment.Prod,
		"https://mers.example",
		"https://website.example",
		"https://mers-ws.example/socket.io/",
		"https://pixel.example",
		GameConfigEnum.AnalyticsType.GoogleAnalytics,
		"<ANALYTICS_TRACKER_ID_PROD_MERS>",
		GameConfigEnum.AndroidAppPlatform.GooglePlay,
		GameConfigEnum.GameMode.MERS,
		GameConfigEnum.SocketTransportType.Polling,
		"<HOCKEYAPP_ID_ANDROID_PROD_MERS>",
		"<HOCKEYAPP_SECRET_ANDROID_PROD_MERS>",
		"<HOCKEYAPP_ID_IOS_PROD_MERS>",
		"<HOCKEYAPP_SECRET_IOS_PROD_MERS>",
		false,
		"",
        GameConfigEnum.Region.Global
		);

	#endregion

	#region China

	//LC+PL1
	private GameConfigSet gameConfigSet_China_Staging_MyApp = new GameConfigSet(
		"China Staging",
		"com.example.coding.cn",
		GameConfigEnum.Environment.Staging,
		"http://coding.cn-staging.example",
		"http://website.cn-staging.example",
		"http://ws.cn-staging.example/socket.io/",
		"https://pixel.cn.example/",
		GameConfigEnum.AnalyticsType.GoogleAnalytics,
		"<ANALYTICS_TRACKER_ID_STAGING_CN>",
		GameConfigEnum.AndroidAppPlatform.SJ_QQ,
		GameConfigEnum.GameMode.LearningCenter,
		GameConfigEnum.SocketTransportType.Polling,
		"<HOCKEYAPP_ID_ANDROID_STAGING_CN>",
		"<HOCKEYAPP_SECRET_ANDROID_STAGING_CN>",
		"<HOCKEYAPP_ID_IOS_STAGING_CN>",
		"<HOCKEYAPP_SECRET_IOS_STAGING_CN>",
		false,
		"teacher.cn-staging.example",
        GameConfigEnum.Region.China
		);

	//LC+PL1
	private GameConfigSet gameConfigSet_China_Prod_MyApp = new GameConfigSet(
		"China Production",
		"com.example.coding.cn",
		GameConfigEnum.Environment.Prod,
		"https://coding.cn.example",
		"https://website.cn.example",
		"https://ws.cn.example/socket.io/",
		"https://pixel.cn.example/",
		GameConfigEnum.AnalyticsType.GoogleAnalytics,
		"<ANALYTICS_TRACKER_ID_PROD_CN>",
		GameConfigEnum.AndroidAppPlatform.SJ_QQ,
		GameConfigEnum.GameMode.LearningCenter,
		GameConfigEnum.SocketTransportType.Polling,
		"<HOCKEYAPP_ID_ANDROID_PROD_CN>",
		"<HOCKEYAPP_SECRET_ANDROID_PROD_CN>",
		"<HOCKEYAPP_ID_IOS_PROD_CN>",
		"<HOCKEYAPP_SECRET_IOS_PROD_CN>",
		false,
		"https://classroom.cn.example",
        GameConfigEnum.Region.China
		);

	#endregion
	
	#region CE

	//CE
	private GameConfigSet gameConfigSet_Classroom_Dev = new GameConfigSet(
		"Classroom DEV",
		"com.example.coding",
		GameConfigEnum.Environment.Dev,
		"http://classroom-api.dev.example",
		"http://website.dev.example",
		"http://classroom-ws.dev.example/socket.io/",
		"http://pixel.dev.example",
		GameConfigEnum.AnalyticsType.None,
		"",
		GameConfigEnum.AndroidAppPlatform.GooglePlay,
		GameConfigEnum.GameMode.Classroom,
		GameConfigEnum.SocketTransportType.Polling,
		"",
		"",
		"",
		"",
		false,
		"",
        GameConfigEnum.Region.Global
		);

	/// <summary>
	/// Points at the Classroom dev API but uses GameMode.LearningCenter, not Classroom. As a
	/// result, GetRuntimeGameModeStringForAPI follows the program-type branch and
	/// GetRuntimeSourceTagForExternalURLCallLog returns a non-empty tag. Its socket URL uses the
	/// same host as the LC dev set rather than the Classroom dev socket host. Analytics is None
	/// with an empty tracker. Its empty classmindURL means applying it keeps whatever ClassmindURL
	/// was stored before.
	/// </summary>
	private GameConfigSet gameConfigSet_Classroom_Dev_QR_Scanner = new GameConfigSet(
		"Classroom DEV QR Scanner",
		"com.example.coding",
		GameConfigEnum.Environment.Dev,
		"http://classroom-api.dev.example",
		"http://website.dev.example",
		"http://ws.dev.example/socket.io/",
		"http://pixel.dev.example",
		GameConfigEnum.AnalyticsType.None,
		"",
		GameConfigEnum.AndroidAppPlatform.GooglePlay,
		GameConfigEnum.GameMode.LearningCenter,
		GameConfigEnum.SocketTransportType.Polling,
		"<HOCKEYAPP_ID_ANDROID_DEV>",
		"<HOCKEYAPP_SECRET_ANDROID_DEV>",
		"<HOCKEYAPP_ID_IOS_DEV>",
		"<HOCKEYAPP_SECRET_IOS_DEV>",
		false,
		"",
        GameConfigEnum.Region.Global
		);

	//CE
	private GameConfigSet gameConfigSet_Classroom_Staging = new GameConfigSet(
		"Classroom Staging",
		"com.example.coding",
		GameConfigEnum.Environment.Staging,
		"http://coding.staging.example",
		"http://website.staging.example",
		"http://ws.staging.example/socket.io/",
		"http://pixel.staging.example",
		GameConfigEnum.AnalyticsType.None,
		"",
		GameConfigEnum.AndroidAppPlatform.GooglePlay,
		GameConfigEnum.GameMode.Classroom,
		GameConfigEnum.SocketTransportType.None,
		"",
		"",
		"",
		"",
		false,
		"",
        GameConfigEnum.Region.Global
		);

	//CE
	private GameConfigSet gameConfigSet_Classroom_Prod = new GameConfigSet(
		"Classroom Production",
		"com.example.coding",
		GameConfigEnum.Environment.Prod,
		"https://classroom-api.example",
		"https://website.example",
		"https://classroom-ws.example/socket.io/",
		"https://pixel.example",
		GameConfigEnum.AnalyticsType.None,
		"",
		GameConfigEnum.AndroidAppPlatform.GooglePlay,
		GameConfigEnum.GameMode.Classroom,
		GameConfigEnum.SocketTransportType.None,
		"",
		"",
		"",
		"",
		false,
		"",
        GameConfigEnum.Region.Global
		);

	//CE
	private GameConfigSet gameConfigSet_Classroom_China_Staging = new GameConfigSet(
		"Classroom China Staging",
		"com.example.coding",
		GameConfigEnum.Environment.Staging,
		"http://coding.cn-staging.example",
		"http://website.cn-staging.example",
		"http://ws.cn-staging.example/socket.io/",
		"https://pixel.cn.example/",
		GameConfigEnum.AnalyticsType.None,
		"",
		GameConfigEnum.AndroidAppPlatform.GooglePlay,
		GameConfigEnum.GameMode.Classroom,
		GameConfigEnum.SocketTransportType.None,
		"",
		"",
		"",
		"",
		false,
		"",
        GameConfigEnum.Region.China
		);

	#endregion
	
	#region Local

	// The stand-in game server on this machine (stubs/game-server)
	private GameConfigSet gameConfigSet_LC_Local = new GameConfigSet(
		"Learning Center Local",
		"com.example.coding",
		GameConfigEnum.Environment.Dev,
		"http://127.0.0.1:8080",
		"http://127.0.0.1:8080",
		"http://127.0.0.1:8080/socket.io/",
		"http://127.0.0.1:8080",
		GameConfigEnum.AnalyticsType.GoogleAnalytics,
		"<ANALYTICS_TRACKER_ID_DEV_LC>",
		GameConfigEnum.AndroidAppPlatform.GooglePlay,
		GameConfigEnum.GameMode.LearningCenter,
		GameConfigEnum.SocketTransportType.Polling,
		"",
		"",
		"",
		"",
		false,
		"http://127.0.0.1:8080",
        GameConfigEnum.Region.Global
		);

	/// <summary>
	/// Every endpoint in this set is on the local loopback host and port. With GameMode.MERS,
	/// GetRuntimeGameModeStringForAPI returns "mers" and the source tag is "". Its classmindURL is
	/// empty, so SetRuntimeGameConfig leaves the previously stored ClassmindURL untouched;
	/// switching to this set from an LC set keeps that set's teacher URL.
	/// </summary>
	private GameConfigSet gameConfigSet_MERS_Local = new GameConfigSet(
		"Modern Publisher Local",
		"com.example.coding.mers",
		GameConfigEnum.Environment.Dev,
		"http://127.0.0.1:8080",
		"http://127.0.0.1:8080",
		"http://127.0.0.1:8080/socket.io/",
		"http://127.0.0.1:8080",
		GameConfigEnum.AnalyticsType.GoogleAnalytics,
		"<ANALYTICS_TRACKER_ID_DEV_MERS>",
		GameConfigEnum.AndroidAppPlatform.GooglePlay,
		GameConfigEnum.GameMode.MERS,
		GameConfigEnum.SocketTransportType.Polling,
		"",
		"",
		"",
		"",
		false,
		"",
        GameConfigEnum.Region.Global
		);

	/// <summary>
	/// Classroom mode has no case in GetRuntimeGameModeStringForAPI, so it falls to the default and
	/// returns "". It is also not LearningCenter, so the source tag is "" as well. Analytics is
	/// None and the tracker is empty. Unlike the Classroom staging and production sets, it uses
	/// Polling transport instead of None.
	/// </summary>
	private GameConfigSet gameConfigSet_Classroom_Local = new GameConfigSet(
		"Classroom Local",
		"com.example.coding",
		GameConfigEnum.Environment.Dev,
		"http://127.0.0.1:8080",
		"http://127.0.0.1:8080",
		"http://127.0.0.1:8080/socket.io/",
		"http://127.0.0.1:8080",
		GameConfigEnum.AnalyticsType.None,
		"",
		GameConfigEnum.AndroidAppPlatform.GooglePlay,
		GameConfigEnum.GameMode.Classroom,
		GameConfigEnum.SocketTransportType.Polling,
		"",
		"",
		"",
		"",
		false,
		"",
        GameConfigEnum.Region.Global
		);

	#endregion

	#endregion

	/// <summary>
	/// Field initializers run before this body, so all sixteen sets already exist when they are
	/// passed to SetAllGameConfigSets. A set declared above but left out of this array is never
	/// handed to the base class. The production default is the LC production set: Prod environment,
	/// GooglePlay platform and WebSocket transport. To change what ships, change the argument to
	/// SetProductionGameConfigSet, and keep the chosen set in the array.
	/// </summary>
	public GameConfigSetManager()
	{
		//在這裡 Add 你宣告過的 GameConfigSet
		SetAllGameConfigSets(new GameConfigSet[]{
			gameConfigSet_LC_Dev_GooglePlay,
			gameConfigSet_LC_Staging_GooglePlay,
			gameConfigSet_LC_Prod_GooglePlay,

			gameConfigSet_MERS_Dev_GooglePlay,
			gameConfigSet_MERS_Staging_GooglePlay,
			gameConfigSet_MERS_Prod_GooglePlay,

			gameConfigSet_China_Staging_MyApp,
			gameConfigSet_China_Prod_MyApp,

			gameConfigSet_Classroom_Dev,
			gameConfigSet_Classroom_Dev_QR_Scanner,
			gameConfigSet_Classroom_Staging,
			gameConfigSet_Classroom_Prod,

			gameConfigSet_Classroom_China_Staging,

			gameConfigSet_LC_Local,
			gameConfigSet_MERS_Local,
			gameConfigSet_Classroom_Local,
		});

		//Choose an default game config for shipping
		//在這裡 Set 你的 Production Game Config
		SetProductionGameConfigSet(gameConfigSet_LC_Prod_GooglePlay);

	}
}
