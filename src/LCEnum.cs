using UnityEngine;

public class LCEnum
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
        CodingParty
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
}
