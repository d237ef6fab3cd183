/// <summary>
/// Groups enumerations that name analytics categories, general and in-game actions, editor panels,
/// rejection reasons, special targets, session statuses and tutorial steps, as nested types with no
/// fields or methods. No enum assigns explicit values, so C# numbers each member by its position:
/// the first is 0 and each later one is one more than the one before. None carries the Flags
/// attribute, so members are single choices and do not combine with bitwise OR; for example, Launch
/// | Login gives 1, which is just Login. Inserting or reordering members shifts the numbers of
/// every later member, which matters wherever values are stored or compared as integers.
/// </summary>
public class MicroBehaviourEnum
{
	/// <summary>
	/// Ten members, from Launch = 0 to Tutorial = 9. The member Tutorial here is a value of this
	/// enum and is distinct from the nested enum type Tutorial declared further down, so it must be
	/// written as GACategory.Tutorial.
	/// </summary>
	public enum GACategory
	{
		Launch,
		Login,
		General,
		LevelSelect,
		ChapterSelect,
		MissionSelect,
		MissionBoard,
		GameMap,
		ResultPanel,
		Tutorial
	}

	/// <summary>
	/// Default is 0, so an unassigned field of this type reads as Default rather than Click (1).
	/// </summary>
	public enum GeneralActionType
	{
		Default,
		Click
	}

	/// <summary>
	/// Fourteen members, from GetCommand = 0 to AR = 13; SwitchToMain, SwitchToF1 and SwitchToF2
	/// are 4, 5 and 6.
	/// </summary>
	public enum InGameActionType
	{
		GetCommand,
		PutCommand,
		OpenLoopIf,
		SelectLoopIf,
		SwitchToMain,
		SwitchToF1,
		SwitchToF2,
		Reset,
		Run,
		Stop,
		Pause,
		Resume,
		FastForward,
		AR
	}

	/// <summary>
	/// NotInPanel is 0 and is what an unassigned Panel holds; Main, Function1 and Function2 are 1,
	/// 2 and 3. These differ from the 4, 5 and 6 of the switch actions in InGameActionType, so
	/// going from one enum to the other takes an explicit mapping, not a cast.
	/// </summary>
	public enum Panel
	{
		NotInPanel,
		Main,
		Function1,
		Function2
	}

	/// <summary>
	/// None is 0 and is the default; the reasons then run Tutorial_Get = 1, UsedUp = 2,
	/// Tutorial_Put = 3 and TooMuchLayers = 4.
	/// </summary>
	public enum RejectedReason
	{
		None,
		Tutorial_Get,
		UsedUp,
		Tutorial_Put,
		TooMuchLayers
	}

	/// <summary>
	/// No member stands for "none", so default(SpecialTarget) is OpenLoopList (0), and an unset
	/// field cannot be told apart from a real OpenLoopList.
	/// </summary>
	public enum SpecialTarget
	{
		OpenLoopList,
		OpenIfList,
		UnselectLoopIfList
	}

	/// <summary>
	/// StartGame is 0 and is therefore also the default value, followed by WinGame = 1 and
	/// LeaveGame = 2.
	/// </summary>
	public enum StartEndStatus
	{
		StartGame,
		WinGame,
		LeaveGame
	}

	/// <summary>
	/// None is 0 and is the default; the other members count up by position, so StartUpTip01 is 1,
	/// FTU_Play is 7 and InGame_E0101_Tip1 is 10.
	/// </summary>
	public enum Tutorial
	{
		None,
		StartUpTip01,
		StartUpTip02,
		StartUpTip03,
		StartUpTip04,
		StartUpTip05,
		StartUpTip06,
		FTU_Play,
		FTU_Join,
		FTU_Map,
		InGame_E0101_Tip1,
		InGame_E0101_Tip1_1F_Get,
		InGame_E0101_Tip1_1F_Put,
		InGame_E0101_Tip1_1F_Throw,
		InGame_E0101_Tip1_2TR_Get,
		InGame_E0101_Tip1_2TR_Put,
		InGame_E0101_Tip1_2TR_Throw,
		InGame_E0101_Tip2,
		InGame_E0101_Tip2_Run,
		InGame_E0101_Tip3,
		InGame_E0101_Tip3_Stop,
		InGame_E0101_Tip4,
		InGame_E0101_Tip4_TR_Get,
		InGame_E0101_Tip4_TR_Throw,
		InGame_E0101_Tip4_TR_Put,
		InGame_E0101_Tip5,
		InGame_E0101_Tip5_Reset,
		InGame_E0101_Tip6,
		InGame_E0102_Tip1,
		InGame_E0102_Tip2,
		InGame_E0102_Tip3,
		InGame_E0102_Tip3_FF,
		InGame_E0102_Tip4,
		InGame_E0103_Tip1,
		InGame_E0105_Tip1,
		InGame_E0201_Tip1,
		InGame_E0201_Tip2,
		InGame_E0201_Tip2_LP,
		InGame_E0201_Tip3,
		InGame_E0201_Tip3_LP,
		InGame_E0201_Tip4,
		InGame_E0204_Tip1,
		/// <summary>
		/// The HOC0101 members repeat the suffix pattern of the E0101 group, starting at 42, but
		/// their names differ, so parsing by name tells the two groups apart.
		/// </summary>
		InGame_HOC0101_Tip1,
		InGame_HOC0101_Tip1_1F_Get,
		InGame_HOC0101_Tip1_1F_Put,
		InGame_HOC0101_Tip1_1F_Throw,
		InGame_HOC0101_Tip1_2TR_Get,
		InGame_HOC0101_Tip1_2TR_Put,
		InGame_HOC0101_Tip1_2TR_Throw,
		InGame_HOC0101_Tip2,
		InGame_HOC0101_Tip2_Run,
		InGame_HOC0101_Tip3,
		InGame_HOC0101_Tip3_Stop,
		InGame_HOC0101_Tip4,
		InGame_HOC0101_Tip4_TR_Get,
		InGame_HOC0101_Tip4_TR_Throw,
		InGame_HOC0101_Tip4_TR_Put,
		InGame_HOC0101_Tip5,
		InGame_HOC0101_Tip5_Reset,
		InGame_HOC0101_Tip6,
		InGame_HOC0102_Tip1,
		InGame_HOC0102_Tip2,
		InGame_HOC0102_Tip3,
		InGame_HOC0102_Tip3_FF,
		InGame_HOC0102_Tip4,
		InGame_HOC0103_Tip1,
		InGame_HOC0105_Tip1,
		/// <summary>
		/// InGame_10101_Tip01 has the value 67; each later member is numbered by its position after
		/// this one.
		/// </summary>
		InGame_10101_Tip01,
		InGame_10101_1N_Get,
		InGame_10101_1N_Put,
		InGame_10101_1N_Throw,
		InGame_10101_2N_Get,
		InGame_10101_2N_Put,
		InGame_10101_2N_Throw,
		InGame_10101_Tip02,
		InGame_10101_Tip02_Run,
		InGame_10101_Tip02_Pause,
		InGame_10101_Tip02_FF,
		InGame_10101_Tip02_Run_Stop,
		InGame_10102_Tip01,
		InGame_10102_Tip01_Run,
		InGame_10102_Tip02,
		InGame_10102_Tip02_Stop,
		InGame_10102_Tip03,
		InGame_10102_1S_Get,
		InGame_10102_1S_Throw,
		InGame_10102_1S_Put,
		InGame_10102_Tip04,
		InGame_10103_Tip01,
		InGame_10103_1N_Get,
		InGame_10103_1N_Put,
		InGame_10103_1N_Throw,
		InGame_10103_2N_Get,
		InGame_10103_2N_Put,
		InGame_10103_2N_Throw,
		InGame_10103_Tip02,
		InGame_10103_Tip02_RS,
		InGame_10103_Tip03,
		InGame_10104_Tip01,
		InGame_10104_Tip02,
		InGame_10104_Tip02_FF,
		InGame_10104_Tip03,
		InGame_10301_Tip01,
		InGame_10301_Tip02,
		InGame_10301_Tip03,
		InGame_10301_Tip04,
		InGame_10401_Tip01,
		InGame_10501_Tip01,
		InGame_10501_Tip01_C_Get,
		InGame_10501_Tip01_C_Put,
		InGame_10501_Tip01_C_Throw,
		InGame_10501_Tip02,
		InGame_10504_Tip01,
		InGame_10702_Tip01,
		InGame_10702_Tip02,
		InGame_10702_Tip02_LP,
		InGame_10702_Tip03,
		InGame_10702_Tip03_LP,
		InGame_10702_Tip04,
		InGame_10703_Tip01,
		InGame_10703_Tip01_1LP_Get,
		InGame_10703_Tip01_1LP_Put,
		InGame_10703_Tip01_1LP_Throw,
		InGame_10703_Tip01_2F_Get,
		InGame_10703_Tip01_2F_Put,
		InGame_10703_Tip01_2F_Throw,
		InGame_10703_Tip02,
		InGame_10801_Tip01,
		InGame_10801_Tip02,
		InGame_10801_Tip03,
		InGame_10801_Tip03_TL_Get,
		InGame_10801_Tip03_TL_Put,
		InGame_10801_Tip03_TL_Throw,
		InGame_10801_Tip04,
		InGame_10801_Tip05,
		InGame_10803_Tip01,
		InGame_10803_Tip01_IF,
		InGame_10807_Tip01,
		InGame_20101_Tip01,
		InGame_20101_1F_Get,
		InGame_20101_1F_Put,
		InGame_20101_1F_Throw,
		InGame_20101_2F_Get,
		InGame_20101_2F_Put,
		InGame_20101_2F_Throw,
		InGame_20101_Tip02,
		InGame_20101_Tip02_Run,
		InGame_20102_Tip01,
		InGame_20102_Tip01_Run,
		InGame_20102_Tip02,
		InGame_20102_Tip02_Stop,
		InGame_20102_Tip03,
		InGame_20102_1TR_Get,
		InGame_20102_1TR_Throw,
		InGame_20102_1TR_Put,
		InGame_20102_Tip04,
		InGame_20103_Tip01,
		InGame_20103_1TL_Get,
		InGame_20103_1TL_Put,
		InGame_20103_1TL_Throw,
		InGame_20103_2F_Get,
		InGame_20103_2F_Put,
		InGame_20103_2F_Throw,
		InGame_20103_Tip02,
		InGame_20103_Tip02_RS,
		InGame_20103_Tip03,
		InGame_20104_Tip01,
		InGame_20104_Tip02,
		InGame_20104_Tip02_FF,
		InGame_20104_Tip03,
		InGame_20105_Tip01,
		InGame_20105_Tip02,
		InGame_20106_Tip01,
		InGame_20301_Tip01,
		InGame_20303_Tip01,
		InGame_20502_Tip01,
		InGame_20502_Tip02,
		InGame_20502_Tip02_LP_Get,
		InGame_20502_Tip02_LP_Put,
		InGame_20502_Tip02_LP_Throw,
		InGame_20502_Tip02_TR_Get,
		InGame_20502_Tip02_TR_Put,
		InGame_20502_Tip02_TR_Throw,
		InGame_20502_Tip03,
		InGame_20502_Tip03_LP,
		InGame_20502_Tip04,
		InGame_20502_Tip04_LP,
		InGame_20502_Tip05,
		InGame_20503_Tip01,
		InGame_20702_Tip01,
		InGame_20702_Tip02,
		InGame_30401_Tip01,
		InGame_30401_Tip02,
		InGame_30401_Tip03,
		InGame_30401_Tip03_TL_Get,
		InGame_30401_Tip03_TL_Put,
		InGame_30401_Tip03_TL_Throw,
		InGame_30401_Tip04,
		InGame_30401_Tip05,
		InGame_30403_Tip01,
		InGame_30403_Tip01_IF,
		InGame_30410_Tip01,
		InGame_30602_Tip01,
		InGame_30602_Tip02,
		InGame_30602_Tip02_F1,
		InGame_30602_Tip03,
		InGame_30602_Tip04,
		InGame_30602_Tip04_X,
		InGame_30602_Tip05,
		InGame_30602_Tip05_F1_Get,
		InGame_30602_Tip05_F1_Put,
		InGame_30602_Tip05_F1_Throw,
		InGame_30602_Tip06,
		/// <summary>
		/// The LK group mirrors the suffixes of the 10101 group and starts at 213. Only the name
		/// prefix tells these members apart from their counterparts.
		/// </summary>
		InGame_LK0101_Tip01,
		InGame_LK0101_1N_Get,
		InGame_LK0101_1N_Put,
		InGame_LK0101_1N_Throw,
		InGame_LK0101_2N_Get,
		InGame_LK0101_2N_Put,
		InGame_LK0101_2N_Throw,
		InGame_LK0101_Tip02,
		InGame_LK0101_Tip02_Run,
		InGame_LK0101_Tip02_Pause,
		InGame_LK0101_Tip02_FF,
		InGame_LK0101_Tip02_Run_Stop,
		InGame_LK0102_Tip01,
		InGame_LK0102_Tip01_Run,
		InGame_LK0102_Tip02,
		InGame_LK0102_Tip02_Stop,
		InGame_LK0102_Tip03,
		InGame_LK0102_1S_Get,
		InGame_LK0102_1S_Throw,
		InGame_LK0102_1S_Put,
		InGame_LK0102_Tip04,
		InGame_LK0103_Tip01,
		InGame_LK0103_1N_Get,
		InGame_LK0103_1N_Put,
		InGame_LK0103_1N_Throw,
		InGame_LK0103_2N_Get,
		InGame_LK0103_2N_Put,
		InGame_LK0103_2N_Throw,
		InGame_LK0103_Tip02,
		InGame_LK0103_Tip02_RS,
		InGame_LK0103_Tip03,
		InGame_LK0104_Tip01,
		InGame_LK0104_Tip02,
		InGame_LK0104_Tip02_FF,
		InGame_LK0104_Tip03,
		InGame_LK0301_Tip01,
		InGame_LK0301_Tip02,
		InGame_LK0301_Tip03,
		InGame_LK0301_Tip04,
		InGame_LK0309_Tip01,
		InGame_LK0401_Tip01,
		InGame_LK0501_Tip01,
		InGame_LK0501_Tip01_C_Get,
		InGame_LK0501_Tip01_C_Put,
		InGame_LK0501_Tip01_C_Throw,
		InGame_LK0501_Tip02,
		InGame_LK0504_Tip01,
		InGame_LK0702_Tip01,
		InGame_LK0702_Tip02,
		InGame_LK0702_Tip02_LP_Get,
		InGame_LK0702_Tip02_LP_Put,
		InGame_LK0702_Tip02_LP_Throw,
		InGame_LK0702_Tip02_TR_Get,
		InGame_LK0702_Tip02_TR_Put,
		InGame_LK0702_Tip02_TR_Throw,
		InGame_LK0702_Tip03,
		InGame_LK0702_Tip03_LP,
		InGame_LK0702_Tip04,
		InGame_LK0702_Tip04_LP,
		InGame_LK0702_Tip05,
		InGame_LK0703_Tip01,
		InGame_LK0902_Tip01,
		InGame_LK0902_Tip02,
		InGame_LK1201_Tip01,
		InGame_LK1201_Tip02,
		InGame_LK1201_Tip03,
		InGame_LK1201_Tip03_TL_Get,
		InGame_LK1201_Tip03_TL_Put,
		InGame_LK1201_Tip03_TL_Throw,
		InGame_LK1201_Tip04,
		InGame_LK1201_Tip05,
		InGame_LK1203_Tip01,
		InGame_LK1203_Tip01_IF,
		InGame_LK1210_Tip01,
		InGame_LK1402_Tip01,
		InGame_LK1402_Tip02,
		InGame_LK1402_Tip02_F1,
		InGame_LK1402_Tip03,
		InGame_LK1402_Tip04,
		InGame_LK1402_Tip04_X,
		InGame_LK1402_Tip05,
		InGame_LK1402_Tip05_F1_Get,
		InGame_LK1402_Tip05_F1_Put,
		InGame_LK1402_Tip05_F1_Throw,
		/// <summary>
		/// This last member is 297, so the enum holds 298 members; a new step appended here keeps
		/// every existing value, while one inserted earlier renumbers everything after it.
		/// </summary>
		InGame_LK1402_Tip06
	}
}
