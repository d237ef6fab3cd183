/// <summary>
/// Named only by "using static InGameManager;" (InGameDeveloperMode, InGameUIManager); no member of
/// it is used.
/// </summary>
public static class InGameManager
{
}
