/*
 * Turns enum values and level, stage and question names into the short strings used as action
 * texts, parameter keys and codes for behaviour logging. Public string constants give fixed keys
 * and texts that other code reads directly. Private lookup tables map enum members to short codes,
 * and each lookup method falls back when a member has no entry: most return the member's ToString
 * name, GetRejectedReasonInt returns -1, and GetCategoryMappingStr returns GACategory.General.
 * Templates with numbered placeholders are filled through GameUtil.CPStringReplace, and
 * question-level texts first build a compound name from level, stage and question parts joined by
 * a dash. All state is static and no method here writes to the tables after type initialization,
 * so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using Dallatix.Core;


///
/// This script is used to store notation that is important to be shared among different functions.
///

public class MicroBehaviourAPINotation
{
	// Field Notation:
	// Activity Info
	public const string ActionParamKey = "action";
	/// <summary>
	/// Public const values are copied into the code that references them when that code is
	/// compiled, so changing one of these strings only reaches other assemblies after they are
	/// rebuilt.
	/// </summary>
	public const string ActionTextParamKey = "action_text";
	public const string CommandParamKey = "cmd";
	public const string RejectedReasonParamKey = "rej";
	public const string AcceptedLocationParamKey = "ac_loc";
	public const string AcceptedOrderParamKey = "ac_order";
	public const string RejectedLocationParamKey = "rej_loc";
	public const string RejectedOrderParamKey = "rej_order";
	public const string LocationParamKey = "loc";
	public const string OrderParamKey = "order";
	/// <summary>
	/// The three command-list keys end in M, F1 and F2, the same codes PanelStrDict gives the main
	/// panel and the two function panels.
	/// </summary>
	public const string MainPanelCommandListParamKey = "current_M";
	public const string Function1PanelCommandListParamKey = "current_F1";
	public const string Function2PanelCommandListParamKey = "current_F2";
	public const string TargetParamKey = "target";

    // Activity Naming
    private const string NameConnector = "-";
    /// <summary>
    /// SuffixConnector joins the LP or IF code to its detail in GetLoopIfFullNameStr, while
    /// NameConnector joins the level, stage and question parts in GetStageName and GetQuestionName.
    /// </summary>
    private const string SuffixConnector = "_";
    /// <summary>
    /// EndSuffix takes the place of the loop count or condition code when an end point is named, so
    /// loop and if end points come out as LP_end and IF_end.
    /// </summary>
    private const string EndSuffix = "end";

	// Game Action API Notation
	public const string ViewSplashActionText = "00_splash";
	/// <summary>
	/// Texts without placeholders are used exactly as written. Their numeric prefix matches the
	/// numbering used by the templated texts further down.
	/// </summary>
	public const string ClickLoginBtnActionText = "01_login_view";
    public const string ClickLoginGoBtnActionText = "01_login_go";
	public const string ClickLoginCrossBtnActionText = "01_login_close";
	public const string ViewLoginErrorActionText = "01_login_error";
	public const string ClickPlayWithFriendsActionText = "02_playground";
	public const string ClickSettingActionText = "02_setting";
    public const string ClickSettingMusicActionText = "02_setting_music";
    public const string ClickSettingSoundActionText = "02_setting_sound";
    public const string ClickSettingLanguageActionText = "02_setting_language";
    public const string ClickSettingLogoutActionText = "02_setting_logout";
    public const string ClickSettingCrossBtnActionText = "02_setting_close";
	/// <summary>
	/// This text has no placeholder, so it is public and used as it stands. Its templated popup
	/// variant on the next line is private and only reachable through
	/// GetSelectGetFullVersionUpsellPopupActionText.
	/// </summary>
	public const string ClickGetFullVersionBtnActionText = "visit_CGApp_GetFullVersion";
    /// <summary>
    /// From here on, the private constants contain numbered placeholders such as {1}. Each one is
    /// reached only through its matching Get method, which supplies the values in placeholder
    /// order.
    /// </summary>
    private const string SelectGetFullVersionUpsellPopupActionText = "visit_CGApp_GetFullVersionPopup{1}";
	/// <summary>
	/// {1} receives the program-type code from GetLCProgramTypeStr, not the enum member name,
	/// unless the type has no table entry.
	/// </summary>
	private const string SelectProgramTypeActionText = "02_select_mode_{1}";
	private const string ClickLevelListActionText = "02_selectpage_level_{1}";
	/// <summary>
	/// This is the only template with two placeholders. GetSelectLevelActionText passes the
	/// program-type code first and the level name second, matching {1} and {2}.
	/// </summary>
	private const string SelectLevelActionText = "02_level_{1}_{2}";
	/// <summary>
	/// Here and in the question templates below, {1} receives a whole compound name built by
	/// GetStageName or GetQuestionName, not a single raw name.
	/// </summary>
	private const string SelectStageActionText = "03_{1}";
	/// <summary>
	/// The select, join, close and map texts use the same compound question name and differ only in
	/// their numeric prefix and suffix.
	/// </summary>
	private const string SelectQuestionActionText = "04_{1}_play";
	private const string PlayQuestionActionText = "05_{1}_join";
	private const string CancelSelectQuestionActionText = "05_{1}_close";
	private const string ViewQuestionMapActionText = "06_{1}_map";

    /// <summary>
    /// The five result-panel texts share the 07_{1}_result stem and differ only in their suffix.
    /// Each has its own Get method taking level, stage and question names.
    /// </summary>
    private const string ViewResultPanelActionText = "07_{1}_result";
    private const string ResultPanelDifficultyActionText = "07_{1}_result_bar";
    private const string ResultPanelMainMenuActionText = "07_{1}_result_back";
    private const string ResultPanelRestartBtnActionText = "07_{1}_result_re";
    private const string ResultPanelNextBtnActionText = "07_{1}_result_next";

	// Notation
	private const string LevelNameNotation = "l{1}";
	/// <summary>
	/// The stage part is always preceded by a level part in the output, because GetStageName calls
	/// GetLevelName first.
	/// </summary>
	private const string StageNameNotation = "c{1}";
	/// <summary>
	/// The question part is only ever appended after a full stage name, so it never appears on its
	/// own in a logged text.
	/// </summary>
	private const string QuestionNameNotation = "m{1}";

    // ActionType to String notation
    private static Dictionary<LCEnum.ProgramType, string> LCProgramTypeStrDict = new Dictionary<LCEnum.ProgramType, string>()
    {
        { LCEnum.ProgramType.FullVersion, "lc" },
        { LCEnum.ProgramType.Explorer, "lcep" },
        { LCEnum.ProgramType.HourOfCode, "lchoc" }
    };

    /// <summary>
    /// Keys in each table must be unique. A collection initializer calls Add, which throws on a
    /// repeated key, and that failure would surface as a type-initialization exception the first
    /// time any member of the class is used.
    /// </summary>
    private static Dictionary<MicroBehaviourEnum.GeneralActionType, string> GeneralActionTypeStrDict = new Dictionary<MicroBehaviourEnum.GeneralActionType, string>()
    {
        { MicroBehaviourEnum.GeneralActionType.Default, "Default" },
        { MicroBehaviourEnum.GeneralActionType.Click, "Click" }
    };

    /// <summary>
    /// Maps in-game actions to short codes. An action without a row is logged under its enum member
    /// name instead, so adding an enum member without a row changes its logged text rather than
    /// causing a failure.
    /// </summary>
    private static Dictionary<MicroBehaviourEnum.InGameActionType, string> InGameActionTypeStrDict = new Dictionary<MicroBehaviourEnum.InGameActionType, string>()
    {
        { MicroBehaviourEnum.InGameActionType.GetCommand, "Get" },
        { MicroBehaviourEnum.InGameActionType.PutCommand, "Put" },
        { MicroBehaviourEnum.InGameActionType.OpenLoopIf, "Open" },
        { MicroBehaviourEnum.InGameActionType.SelectLoopIf, "Select" },
        { MicroBehaviourEnum.InGameActionType.SwitchToMain, "SwitchM" },
        { MicroBehaviourEnum.InGameActionType.SwitchToF1, "SwitchF1" },
        { MicroBehaviourEnum.InGameActionType.SwitchToF2, "SwitchF2" },
        { MicroBehaviourEnum.InGameActionType.Reset, "Reset" },
        { MicroBehaviourEnum.InGameActionType.Run, "Run" },
        { MicroBehaviourEnum.InGameActionType.Stop, "Stop" },
        { MicroBehaviourEnum.InGameActionType.Pause, "Pause" },
        { MicroBehaviourEnum.InGameActionType.Resume, "Resume" },
        { MicroBehaviourEnum.InGameActionType.FastForward, "Fast" },
        { MicroBehaviourEnum.InGameActionType.AR, "AR" }
    };

    /// <summary>
    /// The Loop and If rows, LP and IF, also act as prefixes in GetLoopIfFullNameStr. Editing them
    /// therefore renames every loop and if name as well as the bare command code.
    /// </summary>
    private static Dictionary<CommandDetails.CommandActions, string> CommandActionStrDict = new Dictionary<CommandDetails.CommandActions, string>()
    {
        { CommandDetails.CommandActions.Up, "N" },
        { CommandDetails.CommandActions.Down, "S" },
        { CommandDetails.CommandActions.Left, "W" },
        { CommandDetails.CommandActions.Right, "E" },
        { CommandDetails.CommandActions.Forward, "F" },
        { CommandDetails.CommandActions.RotateLeft, "TL" },
        { CommandDetails.CommandActions.RotateRight, "TR" },
        { CommandDetails.CommandActions.Collect, "C" },
        { CommandDetails.CommandActions.Jump, "J" },
        { CommandDetails.CommandActions.Loop, "LP" },
        { CommandDetails.CommandActions.If, "IF" },
        { CommandDetails.CommandActions.FunctionOne, "F1" },
        { CommandDetails.CommandActions.FunctionTwo, "F2" }
    };

    /// <summary>
    /// N, F1 and F2 also appear in CommandActionStrDict and SpecialTargetStrDict with other
    /// meanings. A code can only be read correctly together with the table that produced it.
    /// </summary>
    private static Dictionary<MicroBehaviourEnum.Panel, string> PanelStrDict = new Dictionary<MicroBehaviourEnum.Panel, string>
    {
        { MicroBehaviourEnum.Panel.NotInPanel, "N" },
        { MicroBehaviourEnum.Panel.Main, "M" },
        { MicroBehaviourEnum.Panel.Function1, "F1" },
        { MicroBehaviourEnum.Panel.Function2, "F2" }
    };

    /// <summary>
    /// Reason codes are ints rather than strings. None maps to 0, and GetRejectedReasonInt returns
    /// -1 for any reason not listed, so 0 and -1 should not be given to other reasons.
    /// </summary>
    private static Dictionary<MicroBehaviourEnum.RejectedReason, int> RejectedReasonIntDict = new Dictionary<MicroBehaviourEnum.RejectedReason, int>()
    {
        { MicroBehaviourEnum.RejectedReason.None, 0 },
        { MicroBehaviourEnum.RejectedReason.Tutorial_Get, 1 },
        { MicroBehaviourEnum.RejectedReason.UsedUp, 2 },
        { MicroBehaviourEnum.RejectedReason.Tutorial_Put, 3 },
        { MicroBehaviourEnum.RejectedReason.TooMuchLayers, 4 }
    };

    /// <summary>
    /// Loop counts one to five become L1 to L5, and the infinite loop becomes Linf.
    /// GetLoopIfFullNameStr places these after LP_, for example LP_L3 for LoopCountThree.
    /// </summary>
    private static Dictionary<CommandDetails.LoopTypeEnum, string> LoopTypeStrDict = new Dictionary<CommandDetails.LoopTypeEnum, string>()
    {
        { CommandDetails.LoopTypeEnum.LoopCountOne, "L1" },
        { CommandDetails.LoopTypeEnum.LoopCountTwo, "L2" },
        { CommandDetails.LoopTypeEnum.LoopCountThree, "L3" },
        { CommandDetails.LoopTypeEnum.LoopCountFour, "L4" },
        { CommandDetails.LoopTypeEnum.LoopCountFive, "L5" },
        { CommandDetails.LoopTypeEnum.LoopCountInfinity, "Linf" }
    };

    /// <summary>
    /// Each condition becomes a two-letter code that GetLoopIfFullNameStr places after IF_. For
    /// example, GoodCrystal gives IF_Cs.
    /// </summary>
    private static Dictionary<CommandDetails.IfTypeEnum, string> IfTypeStrDict = new Dictionary<CommandDetails.IfTypeEnum, string>()
    {
        { CommandDetails.IfTypeEnum.GoodCrystal, "Cs" },
        { CommandDetails.IfTypeEnum.CanGoLeft, "Cl" },
        { CommandDetails.IfTypeEnum.CanGoRight, "Cr" },
        { CommandDetails.IfTypeEnum.CantGoForward, "Cc" }
    };

    /// <summary>
    /// Codes for targets that are not commands: opening the loop or if list, and unselecting it.
    /// GetSpecialTargetStr falls back to the member name for any other target.
    /// </summary>
    private static Dictionary<MicroBehaviourEnum.SpecialTarget, string> SpecialTargetStrDict = new Dictionary<MicroBehaviourEnum.SpecialTarget, string>()
    {
        { MicroBehaviourEnum.SpecialTarget.OpenLoopList, "LPT" },
        { MicroBehaviourEnum.SpecialTarget.OpenIfList, "IFC" },
        { MicroBehaviourEnum.SpecialTarget.UnselectLoopIfList, "N" }
    };

    /// <summary>
    /// Game status codes for starting, winning and leaving. A status without a row is returned by
    /// GetStartEndStatusStr under its enum member name.
    /// </summary>
    private static Dictionary<MicroBehaviourEnum.StartEndStatus, string> StartEndStatusStrDict = new Dictionary<MicroBehaviourEnum.StartEndStatus, string>()
    {
        { MicroBehaviourEnum.StartEndStatus.StartGame, "Start" },
        { MicroBehaviourEnum.StartEndStatus.WinGame, "Win" },
        { MicroBehaviourEnum.StartEndStatus.LeaveGame, "Leave" }
    };

    /// <summary>
    /// Fixed identifiers for each tutorial step, grouped by program under the inline headings. The
    /// same rules hold here as for the smaller tables: keys must not repeat, and a member without a
    /// row is logged under its enum member name.
    /// </summary>
    private static Dictionary<MicroBehaviourEnum.Tutorial, string> TutorialStrDict = new Dictionary<MicroBehaviourEnum.Tutorial, string>()
    {
        // Start Up
        { MicroBehaviourEnum.Tutorial.StartUpTip01, "tuto_00_tip01" },
        { MicroBehaviourEnum.Tutorial.StartUpTip02, "tuto_00_tip02" },
        { MicroBehaviourEnum.Tutorial.StartUpTip03, "tuto_00_tip03" },
        { MicroBehaviourEnum.Tutorial.StartUpTip04, "tuto_00_tip04" },
        { MicroBehaviourEnum.Tutorial.StartUpTip05, "tuto_00_tip05" },
        { MicroBehaviourEnum.Tutorial.StartUpTip06, "tuto_00_tip06" },

        // FTU
        { MicroBehaviourEnum.Tutorial.FTU_Play, "tuto_01_10101_play" },
        { MicroBehaviourEnum.Tutorial.FTU_Join, "tuto_01_10101_join" },
        { MicroBehaviourEnum.Tutorial.FTU_Map, "tuto_01_10101_map" },

        // Explore
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip1, "tuto_exp_101_tip1" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip1_1F_Get, "tuto_exp_101_tip1_F_get" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip1_1F_Put, "tuto_exp_101_tip1_F_put" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip1_1F_Throw, "tuto_exp_101_tip1_F_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip1_2TR_Get, "tuto_exp_101_tip1_TR_get" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip1_2TR_Put, "tuto_exp_101_tip1_TR_put" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip1_2TR_Throw, "tuto_exp_101_tip1_TR_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip2, "tuto_exp_101_tip2" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip2_Run, "tuto_exp_101_tip2_run" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip3, "tuto_exp_101_tip3" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip3_Stop, "tuto_exp_101_tip3_stop" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip4, "tuto_exp_101_tip4" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip4_TR_Get, "tuto_exp_101_tip4_TR_get" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip4_TR_Throw, "tuto_exp_101_tip4_TR_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip4_TR_Put, "tuto_exp_101_tip4_TR_put" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip5, "tuto_exp_101_tip5" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip5_Reset, "tuto_exp_101_tip5_reset" },
        { MicroBehaviourEnum.Tutorial.InGame_E0101_Tip6, "tuto_exp_101_tip6" },
        { MicroBehaviourEnum.Tutorial.InGame_E0102_Tip1, "tuto_exp_102_tip1" },
        { MicroBehaviourEnum.Tutorial.InGame_E0102_Tip2, "tuto_exp_102_tip2" },
        { MicroBehaviourEnum.Tutorial.InGame_E0102_Tip3, "tuto_exp_102_tip3" },
        { MicroBehaviourEnum.Tutorial.InGame_E0102_Tip3_FF, "tuto_exp_102_tip3_ff" },
        { MicroBehaviourEnum.Tutorial.InGame_E0102_Tip4, "tuto_exp_102_tip4" },
        { MicroBehaviourEnum.Tutorial.InGame_E0103_Tip1, "tuto_exp_103_tip1" },
        { MicroBehaviourEnum.Tutorial.InGame_E0105_Tip1, "tuto_exp_105_tip1" },
        { MicroBehaviourEnum.Tutorial.InGame_E0201_Tip1, "tuto_exp_201_tip1" },
        { MicroBehaviourEnum.Tutorial.InGame_E0201_Tip2, "tuto_exp_201_tip2" },
        { MicroBehaviourEnum.Tutorial.InGame_E0201_Tip2_LP, "tuto_exp_201_tip2_lp" },
        { MicroBehaviourEnum.Tutorial.InGame_E0201_Tip3, "tuto_exp_201_tip3" },
        { MicroBehaviourEnum.Tutorial.InGame_E0201_Tip3_LP, "tuto_exp_201_tip3_lp" },
        { MicroBehaviourEnum.Tutorial.InGame_E0201_Tip4, "tuto_exp_201_tip4" },
        { MicroBehaviourEnum.Tutorial.InGame_E0204_Tip1, "tuto_exp_204_tip1" },

        // HOC
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip1, "tuto_hoc_101_tip1" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip1_1F_Get, "tuto_hoc_101_tip1_F_get" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip1_1F_Put, "tuto_hoc_101_tip1_F_put" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip1_1F_Throw, "tuto_hoc_101_tip1_F_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip1_2TR_Get, "tuto_hoc_101_tip1_TR_get" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip1_2TR_Put, "tuto_hoc_101_tip1_TR_put" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip1_2TR_Throw, "tuto_hoc_101_tip1_TR_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip2, "tuto_hoc_101_tip2" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip2_Run, "tuto_hoc_101_tip2_run" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip3, "tuto_hoc_101_tip3" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip3_Stop, "tuto_hoc_101_tip3_stop" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip4, "tuto_hoc_101_tip4" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip4_TR_Get, "tuto_hoc_101_tip4_TR_get" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip4_TR_Throw, "tuto_hoc_101_tip4_TR_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip4_TR_Put, "tuto_hoc_101_tip4_TR_put" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip5, "tuto_hoc_101_tip5" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip5_Reset, "tuto_hoc_101_tip5_reset" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0101_Tip6, "tuto_hoc_101_tip6" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0102_Tip1, "tuto_hoc_102_tip1" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0102_Tip2, "tuto_hoc_102_tip2" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0102_Tip3, "tuto_hoc_102_tip3" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0102_Tip3_FF, "tuto_hoc_102_tip3_ff" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0102_Tip4, "tuto_hoc_102_tip4" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0103_Tip1, "tuto_hoc_103_tip1" },
        { MicroBehaviourEnum.Tutorial.InGame_HOC0105_Tip1, "tuto_hoc_104_tip1" },

        // Full Version
        { MicroBehaviourEnum.Tutorial.InGame_10101_Tip01, "tuto_10101_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_10101_1N_Get, "tuto_10101_1N_get" },
        { MicroBehaviourEnum.Tutorial.InGame_10101_1N_Put, "tuto_10101_1N_put" },
        { MicroBehaviourEnum.Tutorial.InGame_10101_1N_Throw, "tuto_10101_1N_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_10101_2N_Get, "tuto_10101_2N_get" },
        { MicroBehaviourEnum.Tutorial.InGame_10101_2N_Put, "tuto_10101_2N_put" },
        { MicroBehaviourEnum.Tutorial.InGame_10101_2N_Throw, "tuto_10101_2N_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_10101_Tip02, "tuto_10101_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_10101_Tip02_Run, "tuto_10101_tip02_run" },
        { MicroBehaviourEnum.Tutorial.InGame_10101_Tip02_Pause, "tuto_10101_tip02_pause" },
        { MicroBehaviourEnum.Tutorial.InGame_10101_Tip02_FF, "tuto_10101_tip02_ff" },
        { MicroBehaviourEnum.Tutorial.InGame_10101_Tip02_Run_Stop, "tuto_10101_tip02_run_stop" },
        { MicroBehaviourEnum.Tutorial.InGame_10102_Tip01, "tuto_10102_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_10102_Tip01_Run, "tuto_10102_tip01_run" },
        { MicroBehaviourEnum.Tutorial.InGame_10102_Tip02, "tuto_10102_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_10102_Tip02_Stop, "tuto_10102_tip02_stop" },
        { MicroBehaviourEnum.Tutorial.InGame_10102_Tip03, "tuto_10102_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_10102_1S_Get, "tuto_10102_1S_get" },
        { MicroBehaviourEnum.Tutorial.InGame_10102_1S_Throw, "tuto_10102_1S_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_10102_1S_Put, "tuto_10102_1S_put" },
        { MicroBehaviourEnum.Tutorial.InGame_10102_Tip04, "tuto_10102_tip04" },
        { MicroBehaviourEnum.Tutorial.InGame_10103_Tip01, "tuto_10103_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_10103_1N_Get, "tuto_10103_1N_get" },
        { MicroBehaviourEnum.Tutorial.InGame_10103_1N_Put, "tuto_10103_1N_put" },
        { MicroBehaviourEnum.Tutorial.InGame_10103_1N_Throw, "tuto_10103_1N_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_10103_2N_Get, "tuto_10103_2N_get" },
        { MicroBehaviourEnum.Tutorial.InGame_10103_2N_Put, "tuto_10103_2N_put" },
        { MicroBehaviourEnum.Tutorial.InGame_10103_2N_Throw, "tuto_10103_2N_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_10103_Tip02, "tuto_10103_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_10103_Tip02_RS, "tuto_10103_tip02_rs" },
        { MicroBehaviourEnum.Tutorial.InGame_10103_Tip03, "tuto_10103_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_10104_Tip01, "tuto_10104_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_10104_Tip02, "tuto_10104_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_10104_Tip02_FF, "tuto_10104_tip02_ff" },
        { MicroBehaviourEnum.Tutorial.InGame_10104_Tip03, "tuto_10104_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_10301_Tip01, "tuto_10301_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_10301_Tip02, "tuto_10301_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_10301_Tip03, "tuto_10301_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_10301_Tip04, "tuto_10301_tip04" },
        { MicroBehaviourEnum.Tutorial.InGame_10401_Tip01, "tuto_10401_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_10501_Tip01, "tuto_10501_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_10501_Tip01_C_Get, "tuto_10501_tip01_C_get" },
        { MicroBehaviourEnum.Tutorial.InGame_10501_Tip01_C_Put, "tuto_10501_tip01_C_put" },
        { MicroBehaviourEnum.Tutorial.InGame_10501_Tip01_C_Throw, "tuto_10501_tip01_C_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_10501_Tip02, "tuto_10501_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_10504_Tip01, "tuto_10504_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_10702_Tip01, "tuto_10702_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_10702_Tip02, "tuto_10702_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_10702_Tip02_LP, "tuto_10702_tip02_lp" },
        { MicroBehaviourEnum.Tutorial.InGame_10702_Tip03, "tuto_10702_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_10702_Tip03_LP, "tuto_10702_tip03_lp" },
        { MicroBehaviourEnum.Tutorial.InGame_10702_Tip04, "tuto_10702_tip04" },
        { MicroBehaviourEnum.Tutorial.InGame_10703_Tip01, "tuto_10703_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_10703_Tip01_1LP_Get, "tuto_10703_tip01_1lp_get" },
        { MicroBehaviourEnum.Tutorial.InGame_10703_Tip01_1LP_Put, "tuto_10703_tip01_1lp_put" },
        { MicroBehaviourEnum.Tutorial.InGame_10703_Tip01_1LP_Throw, "tuto_10703_tip01_1lp_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_10703_Tip01_2F_Get, "tuto_10703_tip01_2f_get" },
        { MicroBehaviourEnum.Tutorial.InGame_10703_Tip01_2F_Put, "tuto_10703_tip01_2f_put" },
        { MicroBehaviourEnum.Tutorial.InGame_10703_Tip01_2F_Throw, "tuto_10703_tip01_2f_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_10703_Tip02, "tuto_10703_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_10801_Tip01, "tuto_10801_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_10801_Tip02, "tuto_10801_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_10801_Tip03, "tuto_10801_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_10801_Tip03_TL_Get, "tuto_10801_tip03_TL_get" },
        { MicroBehaviourEnum.Tutorial.InGame_10801_Tip03_TL_Put, "tuto_10801_tip03_TL_put" },
        { MicroBehaviourEnum.Tutorial.InGame_10801_Tip03_TL_Throw, "tuto_10801_tip03_TL_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_10801_Tip04, "tuto_10801_tip04" },
        { MicroBehaviourEnum.Tutorial.InGame_10801_Tip05, "tuto_10801_tip05" },
        { MicroBehaviourEnum.Tutorial.InGame_10803_Tip01, "tuto_10803_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_10803_Tip01_IF, "tuto_10803_tip01_if" },
        { MicroBehaviourEnum.Tutorial.InGame_10807_Tip01, "tuto_10807_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_20101_Tip01, "tuto_20101_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_20101_1F_Get, "tuto_20101_1F_get" },
        { MicroBehaviourEnum.Tutorial.InGame_20101_1F_Put, "tuto_20101_1F_put" },
        { MicroBehaviourEnum.Tutorial.InGame_20101_1F_Throw, "tuto_20101_1F_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_20101_2F_Get, "tuto_20101_2F_get" },
        { MicroBehaviourEnum.Tutorial.InGame_20101_2F_Put, "tuto_20101_2F_put" },
        { MicroBehaviourEnum.Tutorial.InGame_20101_2F_Throw, "tuto_20101_2F_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_20101_Tip02, "tuto_20101_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_20101_Tip02_Run, "tuto_20101_tip02_run" },
        { MicroBehaviourEnum.Tutorial.InGame_20102_Tip01, "tuto_20102_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_20102_Tip01_Run, "tuto_20102_tip01_run" },
        { MicroBehaviourEnum.Tutorial.InGame_20102_Tip02, "tuto_20102_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_20102_Tip02_Stop, "tuto_20102_tip02_stop" },
        { MicroBehaviourEnum.Tutorial.InGame_20102_Tip03, "tuto_20102_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_20102_1TR_Get, "tuto_20102_1TR_get" },
        { MicroBehaviourEnum.Tutorial.InGame_20102_1TR_Throw, "tuto_20102_1TR_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_20102_1TR_Put, "tuto_20102_1TR_put" },
        { MicroBehaviourEnum.Tutorial.InGame_20102_Tip04, "tuto_20102_tip04" },
        { MicroBehaviourEnum.Tutorial.InGame_20103_Tip01, "tuto_20103_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_20103_1TL_Get, "tuto_20103_1TL_get" },
        { MicroBehaviourEnum.Tutorial.InGame_20103_1TL_Put, "tuto_20103_1TL_put" },
        { MicroBehaviourEnum.Tutorial.InGame_20103_1TL_Throw, "tuto_20103_1TL_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_20103_2F_Get, "tuto_20103_2F_get" },
        { MicroBehaviourEnum.Tutorial.InGame_20103_2F_Put, "tuto_20103_2F_put" },
        { MicroBehaviourEnum.Tutorial.InGame_20103_2F_Throw, "tuto_20103_2F_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_20103_Tip02, "tuto_20103_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_20103_Tip02_RS, "tuto_20103_tip02_rs" },
        { MicroBehaviourEnum.Tutorial.InGame_20103_Tip03, "tuto_20103_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_20104_Tip01, "tuto_20104_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_20104_Tip02, "tuto_20104_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_20104_Tip02_FF, "tuto_20104_tip02_ff" },
        { MicroBehaviourEnum.Tutorial.InGame_20104_Tip03, "tuto_20104_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_20105_Tip01, "tuto_20105_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_20105_Tip02, "tuto_20105_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_20106_Tip01, "tuto_20106_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_20301_Tip01, "tuto_20301_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_20303_Tip01, "tuto_20303_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_20502_Tip01, "tuto_20502_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_20502_Tip02, "tuto_20502_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_LP_Get, "tuto_20502_tip02_lp_get" },
        { MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_LP_Put, "tuto_20502_tip02_lp_put" },
        { MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_LP_Throw, "tuto_20502_tip02_lp_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_TR_Get, "tuto_20502_tip02_TR_get" },
        { MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_TR_Put, "tuto_20502_tip02_TR_put" },
        { MicroBehaviourEnum.Tutorial.InGame_20502_Tip02_TR_Throw, "tuto_20502_tip02_TR_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_20502_Tip03, "tuto_20502_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_20502_Tip03_LP, "tuto_20502_tip03_lp" },
        { MicroBehaviourEnum.Tutorial.InGame_20502_Tip04, "tuto_20502_tip04" },
        { MicroBehaviourEnum.Tutorial.InGame_20502_Tip04_LP, "tuto_20502_tip04_lp" },
        { MicroBehaviourEnum.Tutorial.InGame_20502_Tip05, "tuto_20502_tip05" },
        { MicroBehaviourEnum.Tutorial.InGame_20503_Tip01, "tuto_20503_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_20702_Tip01, "tuto_20702_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_20702_Tip02, "tuto_20702_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_30401_Tip01, "tuto_30401_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_30401_Tip02, "tuto_30401_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_30401_Tip03, "tuto_30401_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_30401_Tip03_TL_Get, "tuto_30401_tip03_TL_get" },
        { MicroBehaviourEnum.Tutorial.InGame_30401_Tip03_TL_Put, "tuto_30401_tip03_TL_put" },
        { MicroBehaviourEnum.Tutorial.InGame_30401_Tip03_TL_Throw, "tuto_30401_tip03_TL_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_30401_Tip04, "tuto_30401_tip04" },
        { MicroBehaviourEnum.Tutorial.InGame_30401_Tip05, "tuto_30401_tip05" },
        { MicroBehaviourEnum.Tutorial.InGame_30403_Tip01, "tuto_30403_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_30403_Tip01_IF, "tuto_30403_tip01_if" },
        { MicroBehaviourEnum.Tutorial.InGame_30410_Tip01, "tuto_30410_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_30602_Tip01, "tuto_30602_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_30602_Tip02, "tuto_30602_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_30602_Tip02_F1, "tuto_30602_tip02_f1" },
        { MicroBehaviourEnum.Tutorial.InGame_30602_Tip03, "tuto_30602_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_30602_Tip04, "tuto_30602_tip04" },
        { MicroBehaviourEnum.Tutorial.InGame_30602_Tip04_X, "tuto_30602_tip04_x" },
        { MicroBehaviourEnum.Tutorial.InGame_30602_Tip05, "tuto_30602_tip05" },
        { MicroBehaviourEnum.Tutorial.InGame_30602_Tip05_F1_Get, "tuto_30602_tip05_f1_get" },
        { MicroBehaviourEnum.Tutorial.InGame_30602_Tip05_F1_Put, "tuto_30602_tip05_f1_put" },
        { MicroBehaviourEnum.Tutorial.InGame_30602_Tip05_F1_Throw, "tuto_30602_tip05_f1_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_30602_Tip06, "tuto_30602_tip06" },

        // LooKing AR
        { MicroBehaviourEnum.Tutorial.InGame_LK0101_Tip01, "tuto_lk_0101_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0101_1N_Get, "tuto_lk_0101_1N_get" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0101_1N_Put, "tuto_lk_0101_1N_put" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0101_1N_Throw, "tuto_lk_0101_1N_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0101_2N_Get, "tuto_lk_0101_2N_get" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0101_2N_Put, "tuto_lk_0101_2N_put" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0101_2N_Throw, "tuto_lk_0101_2N_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0101_Tip02, "tuto_lk_0101_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0101_Tip02_Run, "tuto_lk_0101_tip02_run" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0101_Tip02_Pause, "tuto_lk_0101_tip02_pause" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0101_Tip02_FF, "tuto_lk_0101_tip02_ff" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0101_Tip02_Run_Stop, "tuto_lk_0101_tip02_run_stop" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0102_Tip01, "tuto_lk_0102_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0102_Tip01_Run, "tuto_lk_0102_tip01_run" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0102_Tip02, "tuto_lk_0102_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0102_Tip02_Stop, "tuto_lk_0102_tip02_stop" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0102_Tip03, "tuto_lk_0102_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0102_1S_Get, "tuto_lk_0102_1S_get" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0102_1S_Throw, "tuto_lk_0102_1S_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0102_1S_Put, "tuto_lk_0102_1S_put" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0102_Tip04, "tuto_lk_0102_tip04" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0103_Tip01, "tuto_lk_0103_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0103_1N_Get, "tuto_lk_0103_1N_get" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0103_1N_Put, "tuto_lk_0103_1N_put" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0103_1N_Throw, "tuto_lk_0103_1N_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0103_2N_Get, "tuto_lk_0103_2N_get" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0103_2N_Put, "tuto_lk_0103_2N_put" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0103_2N_Throw, "tuto_lk_0103_2N_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0103_Tip02, "tuto_lk_0103_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0103_Tip02_RS, "tuto_lk_0103_tip02_rs" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0103_Tip03, "tuto_lk_0103_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0104_Tip01, "tuto_lk_0104_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0104_Tip02, "tuto_lk_0104_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0104_Tip02_FF, "tuto_lk_0104_tip02_ff" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0104_Tip03, "tuto_lk_0104_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0301_Tip01, "tuto_lk_0301_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0301_Tip02, "tuto_lk_0301_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0301_Tip03, "tuto_lk_0301_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0301_Tip04, "tuto_lk_0301_tip04" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0309_Tip01, "tuto_lk_0309_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0401_Tip01, "tuto_lk_0401_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0501_Tip01, "tuto_lk_0501_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0501_Tip01_C_Get, "tuto_lk_0501_tip01_C_get" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0501_Tip01_C_Put, "tuto_lk_0501_tip01_C_put" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0501_Tip01_C_Throw, "tuto_lk_0501_tip01_C_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0501_Tip02, "tuto_lk_0501_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0504_Tip01, "tuto_lk_0504_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip01, "tuto_lk_0702_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip02, "tuto_lk_0702_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip02_LP_Get, "tuto_lk_0702_tip02_lp_get" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip02_LP_Put, "tuto_lk_0702_tip02_lp_put" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip02_LP_Throw, "tuto_lk_0702_tip02_lp_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip02_TR_Get, "tuto_lk_0702_tip02_TR_get" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip02_TR_Put, "tuto_lk_0702_tip02_TR_put" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip02_TR_Throw, "tuto_lk_0702_tip02_TR_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip03, "tuto_lk_0702_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip03_LP, "tuto_lk_0702_tip03_lp" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip04, "tuto_lk_0702_tip04" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip04_LP, "tuto_lk_0702_tip04_lp" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0702_Tip05, "tuto_lk_0702_tip05" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0703_Tip01, "tuto_lk_0703_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0902_Tip01, "tuto_lk_0902_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK0902_Tip02, "tuto_lk_0902_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip01, "tuto_lk_1201_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip02, "tuto_lk_1201_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip03, "tuto_lk_1201_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip03_TL_Get, "tuto_lk_1201_tip03_TL_get" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip03_TL_Put, "tuto_lk_1201_tip03_TL_put" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip03_TL_Throw, "tuto_lk_1201_tip03_TL_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip04, "tuto_lk_1201_tip04" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1201_Tip05, "tuto_lk_1201_tip05" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1203_Tip01, "tuto_lk_1203_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1203_Tip01_IF, "tuto_lk_1203_tip01_if" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1210_Tip01, "tuto_lk_1210_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip01, "tuto_lk_1402_tip01" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip02, "tuto_lk_1402_tip02" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip02_F1, "tuto_lk_1402_tip02_f1" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip03, "tuto_lk_1402_tip03" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip04, "tuto_lk_1402_tip04" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip04_X, "tuto_lk_1402_tip04_x" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip05, "tuto_lk_1402_tip05" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip05_F1_Get, "tuto_lk_1402_tip05_f1_get" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip05_F1_Put, "tuto_lk_1402_tip05_f1_put" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip05_F1_Throw, "tuto_lk_1402_tip05_f1_throw" },
        { MicroBehaviourEnum.Tutorial.InGame_LK1402_Tip06, "tuto_lk_1402_tip06" },
    };

    // LogType to GACategory mapping
    private static Dictionary<MicroBehaviourManager.LogType, MicroBehaviourEnum.GACategory> CategoryMappingDict = new Dictionary<MicroBehaviourManager.LogType, MicroBehaviourEnum.GACategory>
    {
        { MicroBehaviourManager.LogType.ViewSplash, MicroBehaviourEnum.GACategory.Launch },
        { MicroBehaviourManager.LogType.ViewLoginError, MicroBehaviourEnum.GACategory.Login },
        { MicroBehaviourManager.LogType.ViewResultPanel, MicroBehaviourEnum.GACategory.ResultPanel },
        { MicroBehaviourManager.LogType.ResultPanelDifficulty, MicroBehaviourEnum.GACategory.ResultPanel },
        { MicroBehaviourManager.LogType.Tutorial, MicroBehaviourEnum.GACategory.Tutorial }
    };

    // General Functions
    private static string GetLCProgramTypeStr(LCEnum.ProgramType programType)
    {
        // Looks up the code for a program type and is used only by the three program-type action
        // texts. FullVersion, Explorer and HourOfCode map to short codes. The method is private
        // because callers only ever receive the code inside a finished action text.
        if (LCProgramTypeStrDict.ContainsKey(programType))
        {
            return LCProgramTypeStrDict[programType];
        }

        // Enum ToString returns the member name, or the numeric value when no member has that
        // value, so this fallback returns text rather than throwing.
        return programType.ToString();
    }

    /// <summary>
    /// Every string lookup below has this same shape. ContainsKey guards the indexer, which would
    /// otherwise throw KeyNotFoundException for an unlisted member, and an unlisted member falls
    /// back to its ToString name.
    /// </summary>
    public static string GetGeneralActionTypeStr(MicroBehaviourEnum.GeneralActionType actionType)
    {
        if (GeneralActionTypeStrDict.ContainsKey(actionType))
        {
            return GeneralActionTypeStrDict[actionType];
        }

        return actionType.ToString();
    }
    
	/// <summary>
	/// Returns the short in-game action code, such as SwitchM for SwitchToMain or Fast for
	/// FastForward, or the member name when the action is not in the table.
	/// </summary>
	public static string GetInGameActionTypeStr(MicroBehaviourEnum.InGameActionType actionType)
    {
        if (InGameActionTypeStrDict.ContainsKey(actionType))
        {
            return InGameActionTypeStrDict[actionType];
        }

        return actionType.ToString();
    }

    /// <summary>
    /// Also called by both GetLoopIfFullNameStr overloads to get the LP and IF prefixes, so every
    /// loop or if name depends on this lookup.
    /// </summary>
    public static string GetCommandActionStr(CommandDetails.CommandActions commandAction)
    {
        if (CommandActionStrDict.ContainsKey(commandAction))
        {
            return CommandActionStrDict[commandAction];
        }

        return commandAction.ToString();
    }

    /// <summary>
    /// This overload is chosen for a LoopTypeEnum argument, and the next one for an IfTypeEnum
    /// argument. Both share one name but read different tables.
    /// </summary>
    public static string GetLoopIfDetailsStr(CommandDetails.LoopTypeEnum loopDetails)
    {
        if (LoopTypeStrDict.ContainsKey(loopDetails))
        {
            return LoopTypeStrDict[loopDetails];
        }

        return loopDetails.ToString();
    }

    /// <summary>
    /// Returns the condition code, such as Cs, Cl, Cr or Cc, or the member name for a condition not
    /// in IfTypeStrDict.
    /// </summary>
    public static string GetLoopIfDetailsStr(CommandDetails.IfTypeEnum ifDetails)
    {
        if (IfTypeStrDict.ContainsKey(ifDetails))
        {
            return IfTypeStrDict[ifDetails];
        }

        return ifDetails.ToString();
    }

    /// <summary>
    /// Builds a full loop name from the LP code, an underscore, and either the count code or end.
    /// For example, isEndPoint false with LoopCountThree gives LP_L3, and isEndPoint true gives
    /// LP_end whatever loopDetails holds, because the detail is then ignored.
    /// </summary>
    public static string GetLoopIfFullNameStr(bool isEndPoint, CommandDetails.LoopTypeEnum loopDetails)
    {
        // The empty starting value never reaches the result, because one of the two branches
        // always overwrites it.
        string loopIfDetailStr = "";
        if (isEndPoint)
        {
            loopIfDetailStr = MicroBehaviourAPINotation.EndSuffix;
        }
        else
        {
            loopIfDetailStr = GetLoopIfDetailsStr(loopDetails);
        }

        // The LP prefix comes from GetCommandActionStr rather than a literal, so a change to the
        // Loop row in CommandActionStrDict also changes every full loop name.
        return GetCommandActionStr(CommandDetails.CommandActions.Loop) +
            MicroBehaviourAPINotation.SuffixConnector + loopIfDetailStr;
    }

    /// <summary>
    /// Builds the if counterpart of the loop name. For example, CanGoLeft gives IF_Cl, an end point
    /// gives IF_end, and a condition not in the table gives IF_ followed by its member name.
    /// </summary>
    public static string GetLoopIfFullNameStr(bool isEndPoint, CommandDetails.IfTypeEnum ifDetails)
    {
        string loopIfDetailStr = "";
        if (isEndPoint)
        {
            loopIfDetailStr = MicroBehaviourAPINotation.EndSuffix;
        }
        else
        {
            loopIfDetailStr = GetLoopIfDetailsStr(ifDetails);
        }

        // The IF prefix is looked up in the same way as LP above, so both names always use the
        // connector and prefix tables consistently.
        return GetCommandActionStr(CommandDetails.CommandActions.If) +
            MicroBehaviourAPINotation.SuffixConnector + loopIfDetailStr;
    }

    /// <summary>
    /// Returns M, F1, F2 or N for a panel, or the member name for any panel not in PanelStrDict.
    /// </summary>
    public static string GetPanelStr(MicroBehaviourEnum.Panel panel)
    {
        if (PanelStrDict.ContainsKey(panel))
        {
            return PanelStrDict[panel];
        }

        return panel.ToString();
    }

    /// <summary>
    /// Returns an int, not a string. The value -1 marks a reason with no table entry and is kept
    /// separate from None, which maps to 0.
    /// </summary>
    public static int GetRejectedReasonInt(MicroBehaviourEnum.RejectedReason rejectedReason)
    {
        if (RejectedReasonIntDict.ContainsKey(rejectedReason))
        {
            return RejectedReasonIntDict[rejectedReason];
        }

        return -1;
    }

    /// <summary>
    /// Returns the code for a target that is not a command, for example LPT when the loop list is
    /// opened.
    /// </summary>
    public static string GetSpecialTargetStr(MicroBehaviourEnum.SpecialTarget specialTarget)
    {
        if (SpecialTargetStrDict.ContainsKey(specialTarget))
        {
            return SpecialTargetStrDict[specialTarget];
        }

        return specialTarget.ToString();
    }

    /// <summary>
    /// Returns Start, Win or Leave, or the member name for any status not in the table.
    /// </summary>
    public static string GetStartEndStatusStr(MicroBehaviourEnum.StartEndStatus startEndStatus)
    {
        if (StartEndStatusStrDict.ContainsKey(startEndStatus))
        {
            return StartEndStatusStrDict[startEndStatus];
        }

        return startEndStatus.ToString();
    }

    /// <summary>
    /// Returns the fixed tutorial step identifier, falling back to the enum member name for a step
    /// without a row.
    /// </summary>
    public static string GetTutorialStr(MicroBehaviourEnum.Tutorial tutorial)
    {
        if (TutorialStrDict.ContainsKey(tutorial))
        {
            return TutorialStrDict[tutorial];
        }

        return tutorial.ToString();
    }

    /// <summary>
    /// Returns a GACategory value, not a string. ViewSplash maps to Launch, ViewLoginError to
    /// Login, ViewResultPanel and ResultPanelDifficulty to ResultPanel, and Tutorial to Tutorial.
    /// </summary>
    public static MicroBehaviourEnum.GACategory GetCategoryMappingStr(MicroBehaviourManager.LogType logType)
    {
        if (CategoryMappingDict.ContainsKey(logType))
        {
            return CategoryMappingDict[logType];
        }

        // Every other log type, including any added to the enum without a row, is grouped under
        // General. Unlike the string lookups, this method never falls back to the member name.
        return MicroBehaviourEnum.GACategory.General;
    }        

    // Activity Naming Functions
    private static string GetLevelName(string levelName)
    {
        // Fills the l{1} template with the level name exactly as given. No trimming or checking is
        // done here, so callers are responsible for passing a usable name.
        return GameUtil.CPStringReplace (LevelNameNotation, new string[] { levelName });
    }

    /// <summary>
    /// Builds the stage name: the level part, a dash, then the c{1} template filled with the stage
    /// name. For level "1" and stage "2", the l{1} template is filled with "1", then comes "-",
    /// then the c{1} template filled with "2".
    /// </summary>
    private static string GetStageName(string levelName, string stageName)
    {
        // GetLevelName must come first so the stage name always starts with its level. Reordering
        // these parts would change every stage and question text.
        return GetLevelName(levelName) + NameConnector +
            GameUtil.CPStringReplace (StageNameNotation, new string[] { stageName });
    }

    /// <summary>
    /// Extends the stage name with a dash and the m{1} part, so a question name always carries its
    /// level and stage. This is why every question-level text below takes all three names, in
    /// level, stage, question order.
    /// </summary>
    private static string GetQuestionName(string levelName, string stageName, string questionName)
    {
		return GetStageName(levelName, stageName) + NameConnector +
            GameUtil.CPStringReplace (QuestionNameNotation, new string[] { questionName });
    }

    // API Notation
    public static string GetSelectGetFullVersionUpsellPopupActionText(int popupNo)
    {
        // The popup number is turned into text and substituted for {1}. No range check is made, so
        // zero or negative numbers pass through as they are.
        return GameUtil.CPStringReplace(SelectGetFullVersionUpsellPopupActionText, 
            new string[] { popupNo.ToString() });
    }

	/// <summary>
	/// The code is looked up before the template is filled, so the template receives lc, lcep or
	/// lchoc for the three mapped types and the member name for any other type.
	/// </summary>
	public static string GetSelectProgramTypeActionText(LCEnum.ProgramType programType)
	{
		string programTypeStr = GetLCProgramTypeStr(programType);

		return GameUtil.CPStringReplace(SelectProgramTypeActionText, new string [] { programTypeStr });
	}

	/// <summary>
	/// Uses the same program-type lookup as the method above but fills the level-list template
	/// instead.
	/// </summary>
	public static string GetClickLevelListActionText(LCEnum.ProgramType programType)
	{
		string programTypeStr = GetLCProgramTypeStr(programType);

		return GameUtil.CPStringReplace(ClickLevelListActionText, new string [] { programTypeStr });
	}

	/// <summary>
	/// The program-type code is looked up here, while the level name is passed through raw, without
	/// the l prefix that GetLevelName would add.
	/// </summary>
	public static string GetSelectLevelActionText(LCEnum.ProgramType programType, string levelName)
	{
		string programTypeStr = GetLCProgramTypeStr(programType);

		// The array order, program-type code then level name, matches {1} and {2} in
		// SelectLevelActionText. Swapping the two entries would swap them in the output.
		return GameUtil.CPStringReplace(SelectLevelActionText, new string [] { programTypeStr, levelName });
	}

	/// <summary>
	/// The stage template receives the compound stage name, which includes the level part, rather
	/// than the raw stage name.
	/// </summary>
	public static string GetSelectStageActionText(string levelName, string stageName)
	{
		return GameUtil.CPStringReplace(SelectStageActionText,
			new string[] { GetStageName(levelName, stageName) });
	}

	/// <summary>
	/// Wraps the compound question name from GetQuestionName in the 04 select template.
	/// </summary>
	public static string GetSelectQuestionActionText(string levelName, string stageName, string questionName)
	{
		return GameUtil.CPStringReplace(SelectQuestionActionText,
			new string[] { GetQuestionName(levelName, stageName, questionName) });
	}

	/// <summary>
	/// Same compound question name as the select text, but in the 05 join template.
	/// </summary>
	public static string GetPlayQuestionActionText(string levelName, string stageName, string questionName)
	{
        return GameUtil.CPStringReplace(PlayQuestionActionText,
			new string[] { GetQuestionName(levelName, stageName, questionName) });
	}

	/// <summary>
	/// Uses the 05 close template. It shares the 05 prefix with the join text and differs only in
	/// its suffix.
	/// </summary>
	public static string GetCancelSelectQuestionActionText(string levelName, string stageName, string questionName)
	{
        return GameUtil.CPStringReplace(CancelSelectQuestionActionText,
			new string[] { GetQuestionName(levelName, stageName, questionName) });
	}

	/// <summary>
	/// Uses the 06 map template with the compound question name.
	/// </summary>
	public static string GetViewQuestionMapActionText(string levelName, string stageName, string questionName)
	{
        return GameUtil.CPStringReplace(ViewQuestionMapActionText,
			new string[] { GetQuestionName(levelName, stageName, questionName) });
	}

	/// <summary>
	/// The result-panel view text. This method and the four below differ only in the template they
	/// fill.
	/// </summary>
	public static string GetViewResultPanelActionText(string levelName, string stageName, string questionName)
	{
        return GameUtil.CPStringReplace(ViewResultPanelActionText,
			new string[] { GetQuestionName(levelName, stageName, questionName) });
	}

	/// <summary>
	/// Fills the result_bar template with the compound question name.
	/// </summary>
	public static string GetResultPanelDifficultyActionText(string levelName, string stageName, string questionName)
	{
        return GameUtil.CPStringReplace(ResultPanelDifficultyActionText,
			new string[] { GetQuestionName(levelName, stageName, questionName) });
	}

	/// <summary>
	/// Fills the result_back template. The method name says MainMenuBtn while the constant it reads
	/// is ResultPanelMainMenuActionText.
	/// </summary>
	public static string GetResultPanelMainMenuBtnActionText(string levelName, string stageName, string questionName)
	{
        return GameUtil.CPStringReplace(ResultPanelMainMenuActionText,
			new string[] { GetQuestionName(levelName, stageName, questionName) });
	}

	/// <summary>
	/// Fills the result_re template with the compound question name.
	/// </summary>
	public static string GetResultPanelRestartBtnActionText(string levelName, string stageName, string questionName)
	{
        return GameUtil.CPStringReplace(ResultPanelRestartBtnActionText,
			new string[] { GetQuestionName(levelName, stageName, questionName) });
	}

	/// <summary>
	/// Fills the result_next template with the compound question name, in the same form as the
	/// other result-panel texts.
	/// </summary>
	public static string GetResultPanelNextBtnActionText(string levelName, string stageName, string questionName)
	{
        return GameUtil.CPStringReplace(ResultPanelNextBtnActionText,
			new string[] { GetQuestionName(levelName, stageName, questionName) });
	}
}
