// The host's scene table and prefab table: what each scene file and prefab would hold at its root.
using System;
using System.Collections.Generic;
using UnityEngine;
using Dallatix.MathPlayground.Classroom.CoordinateGame;
namespace Start {
public static class SceneTable {
    // Every scene with UI has these two; game scenes' camera also carries the Animator that the scene
    // managers switch for the opening fly-in (perspectiveCamera.GetComponent<Animator>()).
    static readonly (string, Type[], string) MainCamera = ("Main Camera", new[] { typeof(Camera) }, "MainCamera");
    static readonly (string, Type[], string) GameCamera = ("Main Camera", new[] { typeof(Camera), typeof(Animator) }, "MainCamera");
    static readonly (string, Type[], string) EventSystem = ("EventSystem", new[] { typeof(UnityEngine.EventSystems.EventSystem) }, "Untagged");
    static readonly (string, Type[], string) LoadingScreen = ("GeneralLoadingScreen", new[] { typeof(GeneralLoadingScreen) }, "Untagged");
    static readonly (string, Type[], string) LCSettings = ("SettingsPanel", new[] { typeof(SettingsPanelModel), typeof(LCSettingsPanelView) }, "Untagged");
    static readonly (string, Type[], string) MERSSettings = ("SettingsPanel", new[] { typeof(SettingsPanel) }, "Untagged");
    static readonly (string, Type[], string) Tutorial = ("TutorialManager", new[] { typeof(TutorialManager) }, "Untagged");

    /// The single-player coding game (LC stages, MERS stages, classroom textbook questions). The map
    /// manager comes last: GameMapManagerBase.Instance is whoever wakes last, and the command manager's
    /// cSGameResult field brings a CSGameMapManager along with it.
    static (string, Type[], string)[] SingleGame() => new[] {
        ("GameSceneManager", new[] { typeof(SingleModeGameSceneManager), typeof(SingleModeGameSceneUIManager) }, "Untagged"),
        ("CodingGameManager", new[] { typeof(SingleModeCodingGameManager) }, "Untagged"),
        ("CommandManager", new[] { typeof(LCCommandManager), typeof(LCCommandUIManager) }, "Untagged"),
        ("StageResult", new[] { typeof(LCStageResult) }, "Untagged"),
        ("ARModeManager", new[] { typeof(LCARModeManager), typeof(LCARModeView) }, "Untagged"),
        ("LCStarConditionManager", new[] { typeof(LCStarConditionManager) }, "Untagged"),
        ("GameSceneAssetRef", new[] { typeof(GameSceneAssetRef) }, "Untagged"),
        Tutorial,
        ("LCInGameTutorial", new[] { typeof(LCInGameTutorial) }, "Untagged"),
        LoadingScreen,
        ("StageMapManager", new[] { typeof(LCStageMapManager) }, "Untagged"),
        GameCamera, EventSystem };

    /// scene name (as SceneMapping.GetSceneName gives it) -> root objects: (object name, components, tag)
    public static readonly Dictionary<string, (string name, Type[] components, string tag)[]> Scenes = new Dictionary<string, (string, Type[], string)[]> {
        ["GameConfig"] = new[] { ("GameConfigSceneManager", new[] { typeof(GameConfigSceneManager) }, "Untagged") },
        ["VerifyAppData"] = new[] {
            ("VerifyAppData", new[] { typeof(VerifyAppData), typeof(VerifyAppDataUIManager) }, "Untagged"),
            ("LoginManager", new[] { typeof(LCLoginManager), typeof(LCLoginUIManager) }, "Untagged"),
            ("QrCodeScanningManager", new[] { typeof(QrCodeScanningManager) }, "Untagged"),
            ("SelectCollaborativeClassroomPanel", new[] { typeof(SelectCollaborativeClassroomPanelController) }, "Untagged"),
            LCSettings, LoadingScreen, MainCamera, EventSystem },
        ["LearningCenterLevel"] = new[] {
            ("LearningCenterLevelManager", new[] { typeof(LearningCenterLevelManager), typeof(LearningCenterLevelUIManager) }, "Untagged"),
            ("LearningCenterTutorialManager", new[] { typeof(LearningCenterTutorialManager) }, "Untagged"),
            Tutorial, LCSettings, LoadingScreen, MainCamera, EventSystem },
        ["InAppReport"] = new[] {
            ("IARManager", new[] { typeof(IARManager), typeof(IARUIManager) }, "Untagged"),
            ("IARAssetRef", new[] { typeof(IARAssetRef) }, "Untagged"),
            MainCamera, EventSystem },
        ["ARBoardGame_Game1Only"] = new[] {
            ("SpaceWalkCoreGameUIManager", new[] { typeof(SpaceWalkCoreGameUIManager) }, "Untagged"),
            ("ARBGCodingGameManager", new[] { typeof(ARBGCodingGameManager) }, "Untagged"),
            ("ARBGCommandManager", new[] { typeof(ARBGCommandManager) }, "Untagged"),
            ("GameSceneAssetRef", new[] { typeof(GameSceneAssetRef) }, "Untagged"),
            MainCamera, EventSystem },
        ["LearningKit"] = new[] {
            ("LearningKitSceneManager", new[] { typeof(LearningKitSceneManager), typeof(LearningKitSceneUIManager) }, "Untagged"),
            ("ChapterPageManager", new[] { typeof(LKChapterPageManager), typeof(LKChapterPageUIManager) }, "Untagged"),
            ("ActivationController", new[] { typeof(LKActivationController) }, "Untagged"),
            ("AccountBindingController", new[] { typeof(LKAccountBindingController) }, "Untagged"),
            LCSettings, LoadingScreen, MainCamera, EventSystem },
        ["CollaborativeClassroom"] = new[] {
            ("CollaborativeClassroomSceneManager", new[] { typeof(CollaborativeClassroomSceneManager), typeof(CollaborativeClassroomSceneUIManager) }, "Untagged"),
            MainCamera, EventSystem },
        ["Login"] = new[] {
            ("LoginManager", new[] { typeof(LoginManager) }, "Untagged"),
            MainCamera, EventSystem },
        ["LevelMap"] = new[] {
            ("ChooseLevelManager", new[] { typeof(ChooseLevelManager) }, "Untagged"),
            ("TeacherInvitation", new[] { typeof(TeacherInvitation) }, "Untagged"),
            Tutorial, MERSSettings, LoadingScreen, MainCamera, EventSystem },
        ["StageMap"] = new[] {
            ("LevelMapManager", new[] { typeof(LevelMapManager) }, "Untagged"),
            ("StageMapTutorial", new[] { typeof(StageMapTutorial) }, "Untagged"),
            ("TeacherInvitation", new[] { typeof(TeacherInvitation) }, "Untagged"),
            Tutorial, MERSSettings, LoadingScreen, MainCamera, EventSystem },
        ["Classroom"] = new[] {
            ("ClassroomManager", new[] { typeof(ClassroomManager) }, "Untagged"),
            ("ClassroomModeCommonUIObjectManager", new[] { typeof(ClassroomModeCommonUIObjectManager) }, "Untagged"),
            ("CollabQuestionSelectionPanel", new[] { typeof(ClassroomCollabQuestionSelectionPanelManager) }, "Untagged"),
            LoadingScreen, MainCamera, EventSystem },
        ["ClassroomSelectLevel"] = new[] {
            ("ClassroomSelectLevelManager", new[] { typeof(ClassroomSelectLevelManager), typeof(ClassroomSelectLevelUIManager) }, "Untagged"),
            ("latestMissionScrollManager", new[] { typeof(SelectCreativeLevelScrollManager), typeof(SelectCreativeLevelScrollUIManager) }, "Untagged"),
            ("popularMissionScrollManager", new[] { typeof(SelectCreativeLevelScrollManager), typeof(SelectCreativeLevelScrollUIManager) }, "Untagged"),
            ("QuestionDetailPanel", new[] { typeof(CreativeSpaceQuestionDetailPanelManager), typeof(CreativeSpaceQuestionDetailPanelUIManager) }, "Untagged"),
            LoadingScreen, MainCamera, EventSystem },
        ["InteractiveLessons"] = new[] {
            ("InteractiveLessonsManager", new[] { typeof(InteractiveLessonsManager), typeof(InteractiveLessonsUIManager) }, "Untagged"),
            ("TextbookCanvasController", new[] { typeof(TextbookCanvasController), typeof(TextbookEditModeController) }, "Untagged"),
            ("TextbookDownloadManager", new[] { typeof(TextbookDownloadManager) }, "Untagged"),
            LoadingScreen, MainCamera, EventSystem },
        ["CreativeSpace"] = new[] {
            ("CreativeSpaceSceneManager", new[] { typeof(CreativeSpaceSceneManager), typeof(CSMapEditingSceneUIManager) }, "Untagged"),
            ("MapCreationManager", new[] { typeof(CreativeSpaceMapCreationManager) }, "Untagged"),
            ("RelocationControlButtons", new[] { typeof(CSRelocationControlButtonManager) }, "Untagged"),
            ("CreatorInfoInputPanel", new[] { typeof(CSMapCreatorInfoInputPanelManager), typeof(CSMapCreatorInfoInputPanelUIManager) }, "Untagged"),
            ("QuestionDetailPanel", new[] { typeof(CreativeSpaceQuestionDetailPanelManager), typeof(CreativeSpaceQuestionDetailPanelUIManager) }, "Untagged"),
            LoadingScreen, MainCamera, EventSystem },
        ["ARGameMode_Single_Vuforia"] = SingleGame(),
        ["ARGameMode_Collaboration"] = new[] {
            ("GameSceneManager", new[] { typeof(CollaborationGameSceneManager), typeof(CollaborationGameSceneUIManager) }, "Untagged"),
            ("CodingGameManager", new[] { typeof(CollaborationCodingGameManager) }, "Untagged"),
            ("MultiplayerManager", new[] { typeof(LCMultiplayerManager) }, "Untagged"),
            ("CommandManager", new[] { typeof(LCCommandManager), typeof(LCCommandUIManager) }, "Untagged"),
            ("StageResult", new[] { typeof(LCStageResult) }, "Untagged"),
            ("LCStarConditionManager", new[] { typeof(LCStarConditionManager) }, "Untagged"),
            ("GameSceneAssetRef", new[] { typeof(GameSceneAssetRef) }, "Untagged"),
            LoadingScreen,
            ("StageMapManager", new[] { typeof(LCStageMapManager) }, "Untagged"),
            GameCamera, EventSystem },
        ["ARGameMode_Single_InteractiveLesson"] = SingleGame(),
        ["ARGameMode_ClassroomCollab"] = new[] {
            ("GameSceneManager", new[] { typeof(ClassroomGameSceneManager), typeof(ClassroomGameSceneUIManager) }, "Untagged"),
            ("CodingGameManager", new[] { typeof(ClassroomCodingGameManager) }, "Untagged"),
            ("MultiplayerManager", new[] { typeof(LCMultiplayerManager) }, "Untagged"),
            ("TagManager", new[] { typeof(ClassroomCollaborationAllTagManager) }, "Untagged"),
            ("CommandManager_1", new[] { typeof(ClassroomCommandManager), typeof(ClassroomCommandUIManager) }, "Untagged"),
            ("CommandManager_2", new[] { typeof(ClassroomCommandManager), typeof(ClassroomCommandUIManager) }, "Untagged"),
            ("CommandManager_3", new[] { typeof(ClassroomCommandManager), typeof(ClassroomCommandUIManager) }, "Untagged"),
            ("CommandManager_4", new[] { typeof(ClassroomCommandManager), typeof(ClassroomCommandUIManager) }, "Untagged"),
            ("StageResult", new[] { typeof(LCStageResult) }, "Untagged"),
            ("LCStarConditionManager", new[] { typeof(LCStarConditionManager) }, "Untagged"),
            ("GameSceneAssetRef", new[] { typeof(GameSceneAssetRef) }, "Untagged"),
            LoadingScreen,
            ("StageMapManager", new[] { typeof(LCStageMapManager) }, "Untagged"),
            GameCamera, EventSystem },
        ["ARGameMode_CreativeSpace"] = new[] {
            ("GameSceneManager", new[] { typeof(CSGameSceneManager), typeof(CSGameSceneUIManager) }, "Untagged"),
            ("CodingGameManager", new[] { typeof(CSCodingGameManager) }, "Untagged"),
            ("GameResult", new[] { typeof(CSGameResult), typeof(CSResultPanelManager), typeof(CSResultPanelViewPresenter) }, "Untagged"),
            ("CommandManager", new[] { typeof(LCCommandManager), typeof(LCCommandUIManager) }, "Untagged"),
            ("LCStarConditionManager", new[] { typeof(LCStarConditionManager) }, "Untagged"),
            ("GameSceneAssetRef", new[] { typeof(GameSceneAssetRef) }, "Untagged"),
            Tutorial,
            ("LCInGameTutorial", new[] { typeof(LCInGameTutorial) }, "Untagged"),
            LoadingScreen,
            ("GameMapManager", new[] { typeof(CSGameMapManager) }, "Untagged"),
            GameCamera, EventSystem },
    };

    /// Values that the scene files set in the inspector: scene -> (object path tail, field, value)
    public static readonly Dictionary<string, (string path, string field, object value)[]> Values = new Dictionary<string, (string, string, object)[]> {
        ["VerifyAppData"] = new (string, string, object)[] {
            ("programBtn_HOC", "programType", LCEnum.ProgramType.HourOfCode),
            ("programBtn_EP", "programType", LCEnum.ProgramType.Explorer),
            ("programBtn_Full", "programType", LCEnum.ProgramType.FullVersion),
            ("programBtn_LK", "programType", LCEnum.ProgramType.LearningKit) },
    };

    /// Resources path -> the prefab's root components
    public static readonly Dictionary<string, Type[]> Prefabs = new Dictionary<string, Type[]> {
        ["Prefabs/LCGeneralPopupCanvas"] = new[] { typeof(Canvas), typeof(LCGeneralAlertPopupViewController) },
        ["Prefabs/LCGeneralPopupCanvas_Type2"] = new[] { typeof(Canvas), typeof(LCGeneralAlertPopupViewController) },
        ["Prefabs/LCGeneralLoadingCanvas"] = new[] { typeof(Canvas) },
        ["Prefabs/ParentalGateCanvas"] = new[] { typeof(Canvas), typeof(ParentalGateController), typeof(ParentalGateModel), typeof(ParentalGateView) },
    };
}}
