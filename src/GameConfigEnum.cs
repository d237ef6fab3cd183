/// <summary>
/// GameConfigEnum.cs: the enums of a GameConfigSet (the name is FrameworkConstant.GameConfigSetEnumCSName).
/// Environment, AnalyticsType and AndroidAppPlatform come from GameConfigBaseEnum, so
/// GameConfigEnum.Environment and the base field type are one type.
/// GameMode, SocketTransportType and Region are stored as ints in PlayerPrefs by GameConfig, and an
/// unset key reads as 0, so the order of their members must not change.
/// </summary>
public class GameConfigEnum : Dallatix.GameConfiguration.GameConfigBaseEnum
{
    public enum GameMode
    {
        JumpStart,
        LearningCenter,
        MERS,
        Classroom,
        CreativeMode,
        JSA,
    }

    public enum SocketTransportType
    {
        None,
        Polling,
        WebSocket,
    }

    public enum Region
    {
        Global,
        China,
    }

    /// <summary>
    /// Compared as an int with AccountManager.ChosenLevelKey, so the values are the level keys
    /// the server and the level list use (level one is key 1).
    /// </summary>
    public enum LevelKey
    {
        EXPLORER = 1,
        HOC = 2,
    }
}
