using UnityEngine;

namespace LCEnum
{
    public enum ProgramType
    {
        /// <summary>
        /// Zero value, so unset program types read as Undefined.
        /// </summary>
        Undefined,
        FullVersion,
        Explorer,
        HourOfCode,
        LearningKit,
        CodingParty,
        /// <summary>
        /// Another name for Undefined: no program selected.
        /// </summary>
        None = Undefined
    }

    public enum ProgramPaymentType
    {
        /// <summary>
        /// First member is zero, so unset payment types read as BuildIn.
        /// </summary>
        BuildIn,
        FreeTrial,
        Subscription,
        Other
    }

    public enum UserRole
    {
        Undefined,
        Teacher,
        Student
    }

    /// <summary>
    /// Steps of the run/stop tutorial (stages 86, 364, 156), compared as int with
    /// LCInGameTutorial's levelOneStageTwoTutorialState: 1 before the first Run press, 2 while the
    /// stop hint waits for the button, 3 once it was pressed.
    /// </summary>
    public enum LevelOneStageTwoTutorialState
    {
        KeyToBeClickedState = 1,
        RunButtonNeedToBeClicked = 2,
        KeyIsClickedState = 3
    }
}
