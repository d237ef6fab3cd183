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
        #endregion Enumeration
    }
}
