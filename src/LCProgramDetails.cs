/*
 * Static lookup tables keyed by program type give each program's title key, default subtitle key
 * and payment type. All three tables cover the same five program types, and Hour of Code and
 * Coding Party share their text keys. Indexing any of them with another type, such as None, throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

public class LCProgramDetails
{
    public static Dictionary<LCEnum.ProgramType, string> TitleStrKeyDict = new Dictionary<LCEnum.ProgramType, string>()
    {
        { LCEnum.ProgramType.FullVersion,   "FULL_VERSION" },
        { LCEnum.ProgramType.Explorer,      "EXPLORER_PROGRAM" },
        { LCEnum.ProgramType.HourOfCode,    "HOC_STAGE_TITLE" },
        { LCEnum.ProgramType.LearningKit,   "LK_LEARNING_KIT" },
        { LCEnum.ProgramType.CodingParty,   "HOC_STAGE_TITLE" },
    };

    public static Dictionary<LCEnum.ProgramType, string> DefaultSubtitleStrKeyDict = new Dictionary<LCEnum.ProgramType, string>()
    {
        { LCEnum.ProgramType.FullVersion,    "FULL_VERSION_DESCRIPTION" },
        { LCEnum.ProgramType.Explorer,       "EXPLORER_PROGRAM_DESCRIPTION" },
        { LCEnum.ProgramType.HourOfCode,     "HOUR_OF_CODE" },
        { LCEnum.ProgramType.LearningKit,    "LK_PROGRAM_BUTTON_DESCRIPTION" },
        { LCEnum.ProgramType.CodingParty,    "HOUR_OF_CODE" },
    };

    /// <summary>
    /// Full Version is the only program marked Other, while Hour of Code and Coding Party are both
    /// BuildIn.
    /// </summary>
    public static Dictionary<LCEnum.ProgramType, LCEnum.ProgramPaymentType> ProgramPaymentTypeDict = new Dictionary<LCEnum.ProgramType, LCEnum.ProgramPaymentType>()
    {
        { LCEnum.ProgramType.FullVersion,   LCEnum.ProgramPaymentType.Other },
        { LCEnum.ProgramType.Explorer,      LCEnum.ProgramPaymentType.FreeTrial },
        { LCEnum.ProgramType.HourOfCode,    LCEnum.ProgramPaymentType.BuildIn },
        { LCEnum.ProgramType.LearningKit,   LCEnum.ProgramPaymentType.Subscription },
        { LCEnum.ProgramType.CodingParty,   LCEnum.ProgramPaymentType.BuildIn },
    };
}
