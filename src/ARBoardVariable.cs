/*
 * Constants, enums and lookup tables shared by the SpeedMatch, SpaceWalk and ThunderGo board
 * modes: image-target ids, animation timings, indicator indices, grid sizes and tile spacings. The
 * dictionaries map SpeedMatch question ids to answer ids, corner start positions to grid cells,
 * and VuMark ids 0 to 15 to model types. The static helpers turn a trackable name or a TrackerType
 * into an id, find the question that matches an answer, and flatten a SpaceWalk grid position into
 * a child index.
 */
using System.Collections.Generic;
using UnityEngine;

// Set Scene Modules and General Variables
public class ARBoardVariable

{
    public const int AccuracyCheckCount = 15;
    public const int DummyTrackerId = -1;

    // VuMark ID here Need to Match Photoshop VuMark
    public const int ImageTarget_FootPrint_00_Id = 200;
    /// <summary>
    /// Footprint ids run in sequence from 200, so the trackable suffix nn maps to 200 + nn;
    /// FootPrint_03 gives 203.
    /// </summary>
    public const int ImageTarget_FootPrint_01_Id = 201;
    public const int ImageTarget_FootPrint_02_Id = 202;
    public const int ImageTarget_FootPrint_03_Id = 203;
    public const int ImageTarget_FootPrint_04_Id = 204;
    public const int ImageTarget_FootPrint_05_Id = 205;
    public const int ImageTarget_FootPrint_06_Id = 206;
    public const int ImageTarget_FootPrint_07_Id = 207;
    public const int ImageTarget_Starting_Id = 900;
    public const int ImageTarget_Goal_Id = 901;

    /// <summary>
    /// Only the three SpaceWalk members get their own case in GetTrackerId; every other member
    /// falls through to the footprint id.
    /// </summary>
    public enum TrackerType
    {
        SpaceWalk_Footstep,
        SpaceWalk_Starting,
        SpaceWalk_Goal,
        SpeedMatchVuMark,
        ThunderGo_Obstacle,
        ThunderGo_Starting,
        ThunderGo_Goal,
    };

    /// <summary>
    /// Maps a trackable name to its id by exact, case-sensitive match: "FootPrint_05" returns 205
    /// and "Starting_v2" returns 900. Any other name, including null or plain "Starting", reaches
    /// default and returns -999, a different value from DummyTrackerId.
    /// </summary>
    public static int GetVuforiaImageTargetId(string trackableName)
    {
        switch (trackableName)
        {
            case "FootPrint_00": return ImageTarget_FootPrint_00_Id;
            case "FootPrint_01": return ImageTarget_FootPrint_01_Id;
            case "FootPrint_02": return ImageTarget_FootPrint_02_Id;
            case "FootPrint_03": return ImageTarget_FootPrint_03_Id;
            case "FootPrint_04": return ImageTarget_FootPrint_04_Id;
            case "FootPrint_05": return ImageTarget_FootPrint_05_Id;
            case "FootPrint_06": return ImageTarget_FootPrint_06_Id;
            case "FootPrint_07": return ImageTarget_FootPrint_07_Id;
            case "Starting_v2": return ImageTarget_Starting_Id;
            case "Goal": return ImageTarget_Goal_Id;
            default:
                return -999;
        }
    }

    /// <summary>
    /// Every footstep maps to the single FootPrint_00 id, 200. Types the switch does not handle,
    /// such as SpeedMatchVuMark or the ThunderGo members, also return 200.
    /// </summary>
    public static int GetTrackerId(TrackerType trackerType)
    {
        switch (trackerType)
        {
            case TrackerType.SpaceWalk_Footstep:
                return ImageTarget_FootPrint_00_Id;
            case TrackerType.SpaceWalk_Starting:
                return ImageTarget_Starting_Id;
            case TrackerType.SpaceWalk_Goal:
                return ImageTarget_Goal_Id;
        }

        return ImageTarget_FootPrint_00_Id;
    }

    public const string NotBestAnswerFontRedColorCode = "#FB5F69FF";
    public const float InstructionScanBoardAnimLength = 5f;
    public const float InstructionZoomCardAnimLength = 6f;

    public const float CharacterRotateAnimationLength = 1.0f;
    public const float CharacterForwardAnimationLength = 1.0f;
    public const float CharacterWinAnimationLength = 2.5f;
    public const float CharacterFailAnimationLength = 2.1f;
    public const float CharacterSpawnAnimationLength = 1.5f;

    public const float CharacterShowSignPauseIntervalLength = 0.5f;
    public const float CharacterCommandPauseIntervalLength = 1.0f;

    /// <summary>
    /// Members take the implicit values 0 to 3 in order, so a default-initialised BoardMode reads
    /// as NotSelected, and reordering them changes what any stored integer means.
    /// </summary>
    public enum BoardMode
    {
        NotSelected, // 0
        SpeedMatch, // 1
        SpaceWalk, // 2
        ThunderGo, // 3
    }

    /// <summary>
    /// None is the first member and so has the value 0, which means a default SpeedMatchError
    /// reports no error.
    /// </summary>
    public enum SpeedMatchError
    {
        None,
        PlayerNotAtCorners,
        QuestionAndAnswerNumError,
        QuestionOnWrongSide,
        AnswerOnWrongSide,
        QuestionOnWrongPos,
        AnswerOnWrongPos,
        QuestionAndAnswerMatchFail,
    }

    // index of the _IndicatorList corresponding to the respective type
    public const int Indicator_Starting_Index = 0;
    /// <summary>
    /// These five indices assume the indicator list holds at least five entries, in this order.
    /// </summary>
    public const int Indicator_Footstep_NotStepped_Index = 1;
    public const int Indicator_Footstep_Stepped_Index = 2;
    public const int Indicator_Footstep_NotChained_Index = 3;
    public const int Indicator_Goal_Index = 4;

    public const float SpaceWalkCharacterSpawnDelayTime = 1f;

    // tiles spawn delay
    public const float SpaceWalkSceneSpawnAnimTime = 6f;
    public const float SpaceWalkBlockAnimTime = 2f;

    // game 2 constants
    public const int GAME2_SIDE_COUNT = 2;
    /// <summary>
    /// Each SpeedMatch side is a 5 by 5 grid, so cell coordinates run from 0 to 4, and the
    /// start-position table uses 0 and 4 for the corners.
    /// </summary>
    public const int GAME2_EACH_SIDE_WIDTH_HEIGHT = 5;
    /// <summary>
    /// The placeholder is {1}, so string.Format must get at least two arguments and inserts only
    /// the second; a single argument throws a FormatException.
    /// </summary>
    public const string GAME2_MAP_PRINT_CELL_STRING = "[{1}]";
    public const string GAME2_MAP_PRINT_EMPTY_CELL_CONTENT_STRING = "__";
    public const float SpeedMatchTileDistance = 2f;
    public const float SpeedMatchClearQAPairShowTime = 1f;
    public const float SpeedMatchPreGameCharRotateAnimSpeed = 3f;
    // dict to represent question ID and matched ans ID
    public static readonly Dictionary<int, int> GAME2_QUESTIONID_TO_ANSID_DICT = new Dictionary<int, int>
    {
        { 8,  0 },
        { 9,  1 },
        { 10,  2 },
        { 11,  3 },
        { 12,  4 },
        { 13,  5 },
        { 14,  6},
        { 15,  7},
    };

    // start pos dict
    public static readonly Dictionary<StartPos, Position> SPEEMATCH_STARTPOS_POSITION_DICT = new Dictionary<StartPos, Position>
    {
        { StartPos.Left_BottomLeft,  new Position(0, 0) },
        { StartPos.Left_BottomRight,  new Position(4, 0) },
        { StartPos.Left_TopLeft,  new Position(0, 4) },
        { StartPos.Left_TopRight,  new Position(4, 4) },
        { StartPos.Right_BottomLeft,  new Position(0, 0) },
        { StartPos.Right_BottomRight,  new Position(4, 0) },
        { StartPos.Right_TopLeft,  new Position(0, 4) },
        { StartPos.Right_TopRight,  new Position(4, 4) },
    };

    // tracker id and models dictionary
    public static readonly Dictionary<int, ARBoardGameVFXManager.TrackerModelType> GAME2_VUMARKID_TO_MODELTYPE_DICT = new Dictionary<int, ARBoardGameVFXManager.TrackerModelType>
    {
        { 0, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Answer_Red_Fuel },
        { 1, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Answer_Red_Mask },
        { 2, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Answer_Red_Pan },
        { 3, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Answer_Red_Key },
        { 4, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Answer_Blue_Kettle },
        { 5, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Answer_Blue_Charger },
        { 6, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Answer_Blue_Bandage },
        { 7, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Answer_Blue_WaterLung },
        { 8, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Question_Red_Rocket },
        { 9, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Question_Red_Sneeze },
        { 10, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Question_Red_Steak },
        { 11, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Question_Red_Door },
        { 12, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Question_Blue_Flower },
        { 13, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Question_Blue_Phone },
        { 14, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Question_Blue_Wound },
        { 15, ARBoardGameVFXManager.TrackerModelType.SpeedMatch_Question_Blue_Drown },
    };

    /// <summary>
    /// Reverse lookup by a linear scan of the question-to-answer table; the answer values are
    /// unique, so at most one key matches. With the table as shown the question id is the answer id
    /// plus 8, so answer 3 returns 11. Any other answer id logs an error and returns -1.
    /// </summary>
    public static int GetGame2MatchedQuestionIdByAnswerId(int answerId)
    {
        foreach (KeyValuePair<int, int> kvPair in GAME2_QUESTIONID_TO_ANSID_DICT)
        {
            if (kvPair.Value == answerId)
            {
                return kvPair.Key;
            }
        }

        Debug.LogError("cannot find matched question ID with answer ID " + answerId);
        return -1;
    }

    /// <summary>
    /// Flattens a cell in row-major order with rows of SpaceWalkHorizontalTileNo cells: x 2, y 3
    /// gives 2 + 3 × 4 = 14. z is ignored and no range check is made, so only x and y from 0 to 3
    /// fall inside the 0 to 15 range.
    /// </summary>
    public static int GetGridChildIndex(Position position)
    {
        return position.x + position.y * SpaceWalkHorizontalTileNo;
    }

    // space walk: setting variable and parameters
    public const int SpaceWalkHorizontalTileNo = 4;
    public const int SpaceWalkVerticalTileNo = 4;
    /// <summary>
    /// This is a literal rather than a product, so it must be kept equal to 4 × 4 by hand.
    /// </summary>
    public const int SpaceWalkTotalTileNo = 16;
    public const float SpaceWalkTileDistance = 2f;

    // THUNDER GO
    public const float ThunderGoTileDistance = 1.13667f;
    public const float ThunderGoPreGameCharRotateAnimSpeed = 3f;
    public const float ThunderGoCharElectroAnimLength = 3f;
    public const float ThunderGoFadeInOutAnimLengthUpper = 1.1f;
    public const float ThunderGoFadeInOutAnimLengthLower = 0.4f;
}
