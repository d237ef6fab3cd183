/*
 * Holds the shared names, keys, codes and paths that the rest of the framework reads, grouped by
 * area. Most entries are compile-time constants. The path, permission and user-agent entries are
 * static fields computed once, when the class is first used, from Unity's Application and
 * SystemInfo values, so they reflect the device the app runs on.
 */
using System.IO;
using UnityEngine;

namespace Dallatix.Core
{
    public static class FrameworkConstant
    {
        #region Version

        public const string CPFrameworkVersion = "0.1.0_NotComplete!";

        #endregion

        #region GameConfig

        public const string GameConfigSetNameFieldName = "gameConfigSetName";

        public const string GameConfigCustomStringSuffix = "_CustomString";

        public const string GameConfigSetEnumCSName = "GameConfigEnum";

        #endregion

        #region Log

        public const string CPLogFileFolderName = "Log";

        public const string CPLogFileNamePrefix = "log_";

        public const string CPLogFileExtension = ".txt";

        /// <summary>
        /// Custom DateTime format giving a four-digit year, a two-digit month and a two-digit day
        /// with no separators, so such stamps sort in date order as plain text.
        /// </summary>
        public const string LogFileDateStringFormat = "yyyyMMdd";

        #endregion

        #region Localization
        public const string LocalizedTextFileResourcesFolderName = "Localization";
        #endregion

        #region Font
        public const string FontFileResourcesFolderName = "Font";

        #endregion

        #region Audio

        public const string BGMResourcesFolderName = "BGM";

        public const string SFXResourcesFolderName = "SFX";

        public const string AudioMixerPath = "AudioMixer/Master";

        public const string BGMMixerGroupName = "BGM";
        public const string BGMExposedParam = "BgmVolume";
        public const string SFXExposedParam = "SfxVolume";

        /// <summary>
        /// Values written to the exposed volume parameters, in decibels as Unity's AudioMixer uses
        /// them: -80 is the bottom of the mixer's range and acts as silence, while 0 leaves the
        /// level unchanged.
        /// </summary>
        public const float audioMixerMuteValue = -80f;
        public const float audioMixerNormalValue = 0f;
        #endregion

        #region DB

        public const string LocalDBUpdateSqlFolderName = "LocalDBUpdateSql";

        public const string PLLogDBName = "PLLog.db";

        #endregion

        #region Network

        public const int TokenExpiredStatusCode = 401;

        public const int APIOtherDeviceLoggedInStatusCode = 101;


        public const int APITokenInvalidStatusCode = 403;

        public const int EdmodoStudentLoginBlockedStatusCode = 406;


        #endregion

        #region CPAnalytics
        public const string PLLogCurrentSceneKey = "{CurrentScene}";
        #endregion

        #region Local File Path

        /// <summary>
        /// Static initializers run in the order written, and LocalTempFilePath_Template reads
        /// LocalTempFolderPath, so these two must keep this order; the private folder names used
        /// here are constants and are ready whatever their position.
        /// </summary>
        public static string LocalJSONFileFolderPath = Path.Combine(Application.persistentDataPath, FrameworkConstant.LocalJSONFileFolderName);
        public static string LocalTempFolderPath = Path.Combine(Application.persistentDataPath, "Temp");
        public static string LocalTempFilePath_Template = Path.Combine(FrameworkConstant.LocalTempFolderPath, "file_{1}.zip");

        private const string LocalJSONFileFolderName = "JSON";
        private const string LocalAssetBundleFileFolderName = "AssetBundles";
        #endregion

        #region Vuforia

        public const string VuforiaStreamingAssetFolderName = "Vuforia";

        public const string VuforiaPersistentPathFolderName = "Vuforia";

        public const string VuforiaDataSetExtension = "dat";

        public const string VuforiaDataSetInfoExtension = "xml";

        #endregion

        #region Default Constant

        public const string DefaultDelimitor = "||";

        #endregion

        #region Key

        /// <summary>
        /// Every key here starts with CP_ except IsUseAssetBundleKey and IsGuestLoginKey.
        /// </summary>
        public const string LastTimeAppVersionKey = "CP_LAST_TIME_APP_VERSION";
        public const string GameConfigLastTimeKey = "CP_GAME_CONFIG_LAST_TIME";
        
        public const string OverrideBundleIdKey = "CP_OVERRIDE_BUNDLE_ID";

        public const string EnvironmentKey = "CP_ENVIRONMENT";
        public const string BaseURLKey = "CP_BASE_URL";
        public const string PLLogURLKey = "CP_PLLOG_URL";
        public const string AnalyticsTypeKey = "CP_ANALYTICS_TYPE";
        public const string AnalyticsTrackerKey = "CP_ANALYTICS_TRACKER";
        public const string AndroidAppPlatformKey = "CP_ANDROID_APP_PLATFORM";

        public const string IsUseAssetBundleKey = "IS_USE_ASSET_BUNDLE";


        public const string IsLangFirstTimeInitializedKey = "CP_IS_LANG_FIRST_TIME_INITIALIZED";

        public const string CurrentLanguageKey = "CP_CURRENT_LANGUAGE";

        public const string IsAudioFirstTimeInitializedKey = "CP_IS_AUDIO_FIRST_TIME_INITIALIZED";

        public const string BGMOnOffKey = "CP_BGM_ON_OFF";

        public const string SFXOnOffKey = "CP_SFX_ON_OFF";

        public const string CurrentBGMVolumeKey = "CP_BGM_VOLUME";

        public const string CurrentSFXVolumeKey = "CP_SFX_VOLUME";

        public const string UserIdKey = "CP_USER_ID";

        public const string UserTokenKey = "CP_USER_TOKEN";

        public const string IsGuestLoginKey = "IS_GUEST_LOGIN";

        public const string UserTokenExpiredKey = "CP_USER_TOKEN_EXPIRED";

        #endregion

        /// <summary>
        /// Built once from device type, device model, operating system and app version, joined by
        /// single spaces with a v before the version.
        /// </summary>
        public static string UserAgent = $"{SystemInfo.deviceType} {SystemInfo.deviceModel} {SystemInfo.operatingSystem} v{Application.version}";

        #region Permission

        /// <summary>
        /// Android API level from which dangerous permissions, such as the two below, are granted
        /// at run time rather than at install.
        /// </summary>
        public static int AndroidRuntimePermissionMinSDK = 23;

        public static string AndroidPermissionRecordAudio = "android.permission.RECORD_AUDIO";

        public static string AndroidPermissionCamera = "android.permission.CAMERA";

        public enum PermissionType
        {
            Camera,
            Microphone
        }

        #endregion

        /// <summary>
        /// Joins with a forward slash instead of Path.Combine, giving a Questions folder under the
        /// persistent data path.
        /// </summary>
        public static string QuestionSavedPath = $"{Application.persistentDataPath}/Questions";

        #region AssetBundle
        /// <summary>
        /// Reads the private AssetBundles folder constant; the dependency file name below has the
        /// same text.
        /// </summary>
        public static string LocalAssetBundleFileFolderPath = Path.Combine(Application.persistentDataPath, FrameworkConstant.LocalAssetBundleFileFolderName);
        public static string LocalAssetBundleDependencyFileName = "AssetBundles";
        #endregion
    }
}
