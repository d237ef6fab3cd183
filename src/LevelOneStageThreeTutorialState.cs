/// <summary>
/// Steps of the reset tutorial (stages 87, 365, 157), compared as int with LCInGameTutorial's
/// levelOneStageThreeTutorialState: 1 while the main-panel hand is shown, 2 once the key was
/// clicked and the hand points at the reset button (reset is allowed then).
/// </summary>
public enum LevelOneStageThreeTutorialState
{
    TutorialPlayed = 1,
    KeyIsClickedState = 2
}
