/// <summary>
/// Holds GeneralActionType, whose values are turned into the "action" strings of coding analytics
/// logs.
/// </summary>
public class CodingAnalyticsEnum {

    public enum GeneralActionType
    {
        Default = 0,
        Click,
    }
}
