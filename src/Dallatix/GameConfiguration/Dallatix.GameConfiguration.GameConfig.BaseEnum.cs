namespace Dallatix.GameConfiguration
{
    public class GameConfigBaseEnum
    {
        #region Params
        #endregion Params



        #region Enumeration
        /// <summary>
        /// Kinds of setting values a game config entry can hold.
        /// </summary>
        public enum GameConfigType
        {
            GameConfigSetName,
            String,
            Enum,
            Bool,
            CustomString,
        }

        // The three enums below are the types of GameConfigSetBase's own fields. Their values are
        // stored as ints in PlayerPrefs (GameConfig), where an unset key reads as 0.
        public enum Environment
        {
            Dev,
            Staging,
            Prod,
        }

        public enum AnalyticsType
        {
            None,
            GoogleAnalytics,
        }

        public enum AndroidAppPlatform
        {
            GooglePlay,
            SJ_QQ,
            Amazon,
        }
        #endregion Enumeration
    }
}
