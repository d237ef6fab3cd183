// The host's scene table and prefab table: what each scene file and prefab would hold at its root.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dallatix.MathPlayground.Classroom.CoordinateGame;
namespace Start {
/// <summary>
/// Static tables describing what each scene and prefab would hold, keyed by scene name, field name
/// or Resources path. Static readonly fields are set in textual order, so every field that an
/// initializer reads must be declared above it. The camera, event system and shared roots come
/// before Scenes, and SettingsPanel comes before Values. If one were moved below its user, the user
/// would copy a default tuple whose name and component list are null.
/// </summary>
public static class SceneTable {
    // Every scene with UI has these two; game scenes' camera also carries the Animator that the scene
    // managers switch for the opening fly-in (perspectiveCamera.GetComponent<Animator>()).
    static readonly (string, Type[], string) MainCamera = ("Main Camera", new[] { typeof(Camera) }, "MainCamera");
    /// <summary>
    /// Has the same object name and MainCamera tag as MainCamera, so a scene lists only one of the
    /// two. The game scenes use this one: both SingleGame scenes, ARGameMode_Collaboration,
    /// ARGameMode_ClassroomCollab and ARGameMode_CreativeSpace. The menu scenes and
    /// ARBoardGame_Game1Only use the plain camera.
    /// </summary>
    static readonly (string, Type[], string) GameCamera = ("Main Camera", new[] { typeof(Camera), typeof(Animator) }, "MainCamera");
    /// <summary>
    /// Every scene in Scenes lists this root except GameConfig. The component type is written in
    /// full because no using brings in UnityEngine.EventSystems. The field's own name, EventSystem,
    /// would also shadow the simple type name inside this class.
    /// </summary>
    static readonly (string, Type[], string) EventSystem = ("EventSystem", new[] { typeof(UnityEngine.EventSystems.EventSystem) }, "Untagged");
    /// <summary>
    /// Shared loading-screen root. It is listed by the game scenes and most menu scenes, but not by
    /// GameConfig, InAppReport, ARBoardGame_Game1Only, CollaborativeClassroom or Login.
    /// </summary>
    static readonly (string, Type[], string) LoadingScreen = ("GeneralLoadingScreen", new[] { typeof(GeneralLoadingScreen) }, "Untagged");
    /// <summary>
    /// One object carries both the settings model and its view, named SettingsPanel. The scenes
    /// that list it are VerifyAppData, LearningCenterLevel and LearningKit. These are also the
    /// scenes whose Values add the SettingsPanel entry below, whose path tail "SettingsPanel"
    /// resolves to this root.
    /// </summary>
    static readonly (string, Type[], string) LCSettings = ("SettingsPanel", new[] { typeof(SettingsPanelModel), typeof(LCSettingsPanelView) }, "Untagged");
    /// <summary>
    /// Uses the same root name as LCSettings but carries a single SettingsPanel component. It is
    /// used by LevelMap and StageMap, whose values (LevelScene.LevelMapValues and StageMapValues)
    /// carry no settingsBasePanel entry.
    /// </summary>
    static readonly (string, Type[], string) MERSSettings = ("SettingsPanel", new[] { typeof(SettingsPanel) }, "Untagged");
    /// <summary>
    /// Shared tutorial root, listed by both SingleGame scenes, ARGameMode_CreativeSpace,
    /// LearningCenterLevel, LevelMap and StageMap. Because SingleGame() is called from the Scenes
    /// initializer, this field must already be set, which its place above Scenes ensures.
    /// </summary>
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
        // Program.Main runs Scenes.Keys.First() for 30 seconds before it reads any command. With a
        // dictionary built only by adding entries, that is this first-listed GameConfig entry, so
        // new scenes go below it. The scene holds only its manager: no camera, event system or
        // loading screen.
        ["GameConfig"] = new[] { ("GameConfigSceneManager", new[] { typeof(GameConfigSceneManager) }, "Untagged") },
        ["VerifyAppData"] = new[] {
            ("VerifyAppData", new[] { typeof(VerifyAppData), typeof(VerifyAppDataUIManager) }, "Untagged"),
            ("LoginManager", new[] { typeof(LCLoginManager), typeof(LCLoginUIManager) }, "Untagged"),
            ("qrScanner", new[] { typeof(QrCodeScanningManager) }, "Untagged"),
            ("SelectCollaborativeClassroomPanel", new[] { typeof(SelectCollaborativeClassroomPanelController) }, "Untagged"),
            ("UDPReceive", new[] { typeof(UDPReceive) }, "Untagged"),
            LCSettings, LoadingScreen, MainCamera, EventSystem },
        ["LearningCenterLevel"] = new[] {
            ("LearningCenterLevelManager", new[] { typeof(LearningCenterLevelManager), typeof(LearningCenterLevelUIManager) }, "Untagged"),
            ("chapterParent", new[] { typeof(RectTransform), typeof(ChapterPanelPaging), typeof(ChapterPagingDragController) }, "Untagged"),
            ("chapterArrows", new[] { typeof(RectTransform) }, "Untagged"),
            ("leftArrow", new[] { typeof(RectTransform) }, "Untagged"),
            ("rightArrow", new[] { typeof(RectTransform) }, "Untagged"),
            ("levelSelectOverlay", new[] { typeof(RectTransform) }, "Untagged"),
            ("levelSelectParent", new[] { typeof(RectTransform) }, "Untagged"),
            ("stageDescriptionPanel", new[] { typeof(RectTransform), typeof(StageDescriptionPanel) }, "Untagged"),
            ("stageDescriptionPanelSmall", new[] { typeof(RectTransform), typeof(StageDescriptionPanel) }, "Untagged"),
            ("LearningCenterTutorialManager", new[] { typeof(LearningCenterTutorialManager) }, "Untagged"),
            Tutorial, LCSettings, LoadingScreen, MainCamera, EventSystem }.Concat(NetScenes.InvitationRoots).ToArray(),
        ["InAppReport"] = new[] {
            ("IARManager", new[] { typeof(IARManager), typeof(IARUIManager) }, "Untagged"),
            ("IARAssetRef", new[] { typeof(IARAssetRef) }, "Untagged"),
            MainCamera, EventSystem },
        ["ARBoardGame_Game1Only"] = new[] {
            ("SpaceWalkCoreGameUIManager", new[] { typeof(SpaceWalkCoreGameUIManager) }, "Untagged"),
            ("ThunderGoCoreGameUIManager", new[] { typeof(ThunderGoCoreGameUIManager) }, "Untagged"),
            ("ARBGCodingGameManager", new[] { typeof(ARBGCodingGameManager) }, "Untagged"),
            ("ARBGCommandManager", new[] { typeof(ARBGCommandManager) }, "Untagged"),
            ("GameSceneAssetRef", new[] { typeof(GameSceneAssetRef) }, "Untagged"),
            MainCamera, EventSystem },
        ["LearningKit"] = new[] {
            ("LearningKitSceneManager", new[] { typeof(Canvas), typeof(UnityEngine.UI.CanvasScaler), typeof(LearningKitSceneManager), typeof(LearningKitSceneUIManager) }, "Untagged"),
            ("ARBGSwiper", new[] { typeof(RectTransform), typeof(UnityEngine.UI.ScrollRect), typeof(ARBoardGameModeObjectSwiper) }, "Untagged"),
            ("stageObjectContainerTransform", new[] { typeof(RectTransform) }, "Untagged"),
            ("arBGObj", new[] { typeof(RectTransform), typeof(ARBoardGameModeObjectManager), typeof(ARBoardGameModeObjectView) }, "Untagged"),
            ("speedMatchObj", new[] { typeof(RectTransform), typeof(ARBoardGameModeObjectManager), typeof(ARBoardGameModeObjectView) }, "Untagged"),
            ("thunderGoObj", new[] { typeof(RectTransform), typeof(ARBoardGameModeObjectManager), typeof(ARBoardGameModeObjectView) }, "Untagged"),
            ("chapterParent", new[] { typeof(RectTransform), typeof(ChapterPanelPaging), typeof(ChapterPagingDragController) }, "Untagged"),
            ("chapterArrows", new[] { typeof(RectTransform) }, "Untagged"),
            ("leftArrow", new[] { typeof(RectTransform) }, "Untagged"),
            ("rightArrow", new[] { typeof(RectTransform) }, "Untagged"),
            ("stageDescriptionPanel", new[] { typeof(RectTransform), typeof(StageDescriptionPanel) }, "Untagged"),
            ("activationBannerObj", new[] { typeof(RectTransform) }, "Untagged"),
            ("dimImageObj", new[] { typeof(RectTransform) }, "Untagged"),
            ("timeToLearnPanelObj", new[] { typeof(RectTransform) }, "Untagged"),
            ("ChapterPageManager", new[] { typeof(LKChapterPageManager), typeof(LKChapterPageUIManager) }, "Untagged"),
            ("ActivationController", new[] { typeof(LKActivationController) }, "Untagged"),
            ("AccountBindingController", new[] { typeof(LKAccountBindingController) }, "Untagged"),
            LCSettings, LoadingScreen, MainCamera, EventSystem },
        ["CollaborativeClassroom"] = new[] {
            ("CollaborativeClassroomSceneManager", new[] { typeof(CollaborativeClassroomSceneManager), typeof(CollaborativeClassroomSceneUIManager) }, "Untagged"),
            ("UDPReceive", new[] { typeof(UDPReceive) }, "Untagged"),
            MainCamera, EventSystem },
        ["Login"] = new[] {
            ("LoginManager", new[] { typeof(LoginManager) }, "Untagged"),
            ("loginUI", new Type[0], "Untagged"), ("chooseGenderUI", new Type[0], "Untagged"),
            MainCamera, EventSystem },
        ["LevelMap"] = new[] {
            ("ChooseLevelManager", new[] { typeof(ChooseLevelManager) }, "Untagged"),
            ("LevelDeveloperMode", new[] { typeof(LevelDeveloperMode) }, "Untagged"),
            ("TeacherInvitation", new[] { typeof(TeacherInvitation) }, "Untagged"),
            Tutorial, MERSSettings, LoadingScreen, MainCamera, EventSystem },
        ["StageMap"] = new[] {
            ("LevelMapManager", new[] { typeof(LevelMapManager) }, "Untagged"),
            ("stageDescriptionPanel", new[] { typeof(RectTransform), typeof(StageDescriptionPanel) }, "Untagged"),
            ("stageDescriptionPanelSmall", new[] { typeof(RectTransform), typeof(StageDescriptionPanel) }, "Untagged"),
            ("StageMapTutorial", new[] { typeof(StageMapTutorial) }, "Untagged"),
            ("TeacherInvitation", new[] { typeof(TeacherInvitation) }, "Untagged"),
            Tutorial, MERSSettings, LoadingScreen, MainCamera, EventSystem },
        ["Classroom"] = new[] {
            ("ClassroomManager", new[] { typeof(ClassroomManager) }, "Untagged"),
            ("ClassroomModeCommonUIObjectManager", new[] { typeof(ClassroomModeCommonUIObjectManager) }, "Untagged"),
            ("CollabQuestionSelectionPanel", new[] { typeof(ClassroomCollabQuestionSelectionPanelManager) }, "Untagged"),
            ("playModeBtn_2P", new[] { typeof(ClassroomCollabPlayModeButtonController) }, "Untagged"),
            ("playModeBtn_4P", new[] { typeof(ClassroomCollabPlayModeButtonController) }, "Untagged"),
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
            ("TextbookTouchController", new[] { typeof(RectTransform), typeof(TextbookTouchController) }, "Untagged"),
            LoadingScreen, MainCamera, EventSystem },
        ["CreativeSpace"] = new[] {
            ("CreativeSpaceSceneManager", new[] { typeof(CreativeSpaceSceneManager), typeof(CSMapEditingSceneUIManager) }, "Untagged"),
            ("MapCreationManager", new[] { typeof(CreativeSpaceMapCreationManager) }, "Untagged"),
            ("RelocationControlButtons", new[] { typeof(CSRelocationControlButtonManager), typeof(UnityEngine.UI.Image) }, "Untagged"),
            ("CreatorInfoInputPanel", new[] { typeof(CSMapCreatorInfoInputPanelManager), typeof(CSMapCreatorInfoInputPanelUIManager) }, "Untagged"),
            ("QuestionDetailPanel", new[] { typeof(CreativeSpaceQuestionDetailPanelManager), typeof(CreativeSpaceQuestionDetailPanelUIManager) }, "Untagged"),
            ("Button_Create_Start", new[] { typeof(CSAdditionalButton) }, "Untagged"),
            ("Button_Create_Goal", new[] { typeof(CSAdditionalButton) }, "Untagged"),
            ("Button_Create_Crystal", new[] { typeof(CSAdditionalButton) }, "Untagged"),
            ("Button_Create_Obstacle", new[] { typeof(CSAdditionalButton) }, "Untagged"),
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
            GameCamera, EventSystem }.Concat(NetScenes.CollaborationRoots).ToArray(),
        ["ARGameMode_Single_InteractiveLesson"] = SingleGame(),
        ["ARGameMode_ClassroomCollab"] = new[] {
            ("GameSceneManager", new[] { typeof(ClassroomGameSceneManager), typeof(ClassroomGameSceneUIManager) }, "Untagged"),
            ("CodingGameManager", new[] { typeof(ClassroomCodingGameManager) }, "Untagged"),
            ("MultiplayerManager", new[] { typeof(LCMultiplayerManager) }, "Untagged"),
            ("TagManager", new[] { typeof(ClassroomCollaborationAllTagManager) }, "Untagged"),
            ("playModeDescriptionOverlayObj", new[] { typeof(RectTransform), typeof(CRCollabMissionDescriptionPanelManager) }, "Untagged"),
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
            ("GameResult", new[] { typeof(CSGameResult) }, "Untagged"),
            ("ResultPanel", new[] { typeof(CSResultPanelManager), typeof(CSResultPanelViewPresenter) }, "Untagged"),
            ("CommandManager", new[] { typeof(LCCommandManager), typeof(LCCommandUIManager) }, "Untagged"),
            ("LCStarConditionManager", new[] { typeof(LCStarConditionManager) }, "Untagged"),
            ("GameSceneAssetRef", new[] { typeof(GameSceneAssetRef) }, "Untagged"),
            Tutorial,
            ("LCInGameTutorial", new[] { typeof(LCInGameTutorial) }, "Untagged"),
            LoadingScreen,
            ("GameMapManager", new[] { typeof(CSGameMapManager) }, "Untagged"),
            GameCamera, EventSystem },
    };

    /// The settings panel opens from its button, holding its texts and buttons (declared before Values, which uses it).
    static readonly (string, string, object) SettingsPanel = ("SettingsPanel", "settingsBasePanel", GameScene.HiddenHolding("settingsBasePanel", "*"));

    /// Values that the scene files set in the inspector: scene -> (object path tail, field, value)
    public static readonly Dictionary<string, (string path, string field, object value)[]> Values = new Dictionary<string, (string, string, object)[]> {
        // Each key calls GameScene.Values() itself, so the two single-game scenes get separate
        // arrays. A value is either a plain value that is set as it is, like LearningKit's
        // ("speedMatchObj", "isLocked", true), or a Func<Component, object> that builds it.
        // NetScenes.CollaborationValues reuses the same list but drops its playerCtrlTemplate and
        // GameSceneManager entries.
        ["ARGameMode_Single_Vuforia"] = GameScene.Values(),
        ["ARGameMode_Single_InteractiveLesson"] = GameScene.Values(),
        // The retry panel shows when a request fails, the update panel and its skip button when the version check asks.
        ["Login"] = new (string, string, object)[] {
            ("LoginManager", "errorMessagePanel", GameScene.HiddenHolding("errorMessagePanel")),
            ("LoginManager", "versionCheckPanel", GameScene.HiddenHolding("versionCheckPanel")),
            ("LoginManager", "versionSkipButton", GameScene.HiddenHolding("versionSkipButton")) },
        ["VerifyAppData"] = new (string, string, object)[] {
            ("programBtn_HOC", "programType", LCEnum.ProgramType.HourOfCode),
            ("programBtn_EP", "programType", LCEnum.ProgramType.Explorer),
            ("programBtn_Full", "programType", LCEnum.ProgramType.FullVersion),
            ("programBtn_LK", "programType", LCEnum.ProgramType.LearningKit),
            // The Coding Party entry, shown while the campaign runs, is that program's button.
            ("VerifyAppData", "codingPartyEntry", GameScene.Make(c => {
                // c is the component that declares the field, here the VerifyAppDataUIManager on
                // the VerifyAppData root. The field's current object is read and kept, not
                // replaced. It must be a GameObject, since AddComponent is called on it directly.
                var entry = ((VerifyAppDataUIManager)c).codingPartyEntry;
                // Unlike the four programBtn_ entries above, which set programType on a controller
                // the object already has, this adds the controller itself and sets CodingParty.
                // Returning the same entry leaves the field pointing at it.
                entry.AddComponent<ProgramButtonController>().programType = LCEnum.ProgramType.CodingParty;
                return entry; })),
            ("UDPReceive", "collaborativeClassroomSceneManager", NetScenes.None("collaborativeClassroomSceneManager")),
            ("VerifyAppData", "timeToExplorePanelObj", GameScene.HiddenHolding("timeToExplorePanelObj", "timeToExplore*")),
            ("LoginManager", "loginFailedMessageObject", GameScene.Make(c => GameScene.Holding(c, "loginFailedMessageObject", "loginFailedText"))),
            ("LoginManager", "loginPanel", GameScene.HiddenHolding("loginPanel", "*")),
            ("tncPanelManager/view", "wholePanelObject", GameScene.HiddenHolding("wholePanelObject", "*")),
            // The terms panel's text view holds the terms text.
            ("tncPanelManager/view", "uiTextViewRectTransform", GameScene.Make(c => {
                // The path tail "tncPanelManager/view" names a child "view" under tncPanelManager,
                // so c is that child's TNCPanelView. Its uiTextViewRectTransform is read as it
                // stands, and its GameObject receives the text.
                var view = ((TNCPanelView)c).uiTextViewRectTransform;
                // A Text component is added to the view's GameObject with a fixed string. The \n
                // puts the heading on the first line and the body on the second.
                view.gameObject.AddComponent<UnityEngine.UI.Text>().text = "Terms of use and privacy policy\nStand-in terms for local runs and tests. Nothing is collected beyond this machine.";
                return view; })),
            ("SelectCollaborativeClassroomPanel", "panel", GameScene.HiddenHolding("panel", "*")),
            SettingsPanel },
        ["ARGameMode_Collaboration"] = NetScenes.CollaborationValues(),
        ["CollaborativeClassroom"] = new (string, string, object)[] { ("UDPReceive", "verifyAppData", NetScenes.None("verifyAppData")) },
        ["LearningCenterLevel"] = LevelScene.Values().Append(SettingsPanel).ToArray(),
        ["ClassroomSelectLevel"] = new[] { CreativeSpaceScene.MissionList("latestMissionScrollManager"), CreativeSpaceScene.MissionList("popularMissionScrollManager") },
        ["InteractiveLessons"] = new (string, string, object)[] {
            // The touch area lies over the book view (its middle at the screen's); its drags move the book view's pages.
            ("TextbookTouchController", "bookViewScrollRect", GameScene.Make(c => {
                // Moves the touch area's position to the screen's midpoint in pixels before the
                // reference is returned. On a 1920×1080 screen, for example, this gives (960, 540,
                // 0).
                c.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                // FindObjectOfType(true) also finds inactive objects. It returns the
                // TextbookEditModeController on the TextbookCanvasController root, whose
                // bookViewScrollRect becomes this field's value, so both controllers share one
                // ScrollRect.
                return UnityEngine.Object.FindObjectOfType<TextbookEditModeController>(true).bookViewScrollRect; })),
            ("stageDescriptionPanel", "stageImageText", (Func<Component, object>)GameScene.Caption),
            // A mission's description opens when the mission is tapped.
            ("TextbookCanvasController", "stageDescriptionPanel", GameScene.Make(c => {
                // The path names the TextbookCanvasController root, but that root also carries
                // TextbookEditModeController, the component that declares stageDescriptionPanel,
                // so c is cast to that.
                var panel = ((TextbookEditModeController)c).stageDescriptionPanel;
                // The panel is hidden at load and the same object is returned, so the field keeps
                // its reference while the panel waits for a mission tap.
                panel.gameObject.SetActive(false);
                return panel; })) },
        ["InAppReport"] = new (string, string, object)[] {
            ("IARManager", "pageObjsDrawer", (Func<Component, object>)KitScenes.ReportPages),
            // A page slides in from the right to its place.
            ("IARManager", "pageSlideAnchoredPoses", new[] { new Vector2(200, 0), Vector2.zero }) },
        ["LevelMap"] = LevelScene.LevelMapValues(),
        ["StageMap"] = LevelScene.StageMapValues(),
        ["LearningKit"] = new (string, string, object)[] {
            ("speedMatchObj", "isLocked", true), ("thunderGoObj", "isLocked", true),
            ("ARBGSwiper", "stageObjectContainerTransform", (Func<Component, object>)KitScenes.CarouselContainer),
            ("stageDescriptionPanel", "stageImageText", (Func<Component, object>)GameScene.Caption), SettingsPanel },
        ["CreativeSpace"] = new (string, string, object)[] {
            ("MapCreationManager", "tileTemplateArray", (Func<Component, object>)CreativeSpaceScene.TileTemplates),
            ("MapCreationManager", "typeInGameTemplatePairList", (Func<Component, object>)CreativeSpaceScene.PieceTemplates),
            ("MapCreationManager", "typeAdditionalBtnPairList", (Func<Component, object>)CreativeSpaceScene.ButtonPairs),
            ("MapCreationManager", "mapCamMovementParent", (Func<Component, object>)CreativeSpaceScene.MapCamera),
            ("CreativeSpaceSceneManager", "ADD_OBJ_TYPE_INTRO_SPRITE_REFERENCE_LIST", (Func<Component, object>)CreativeSpaceScene.IntroSprites),
            ("CreativeSpaceSceneManager", "buildYourMissionPanel", (Func<Component, object>)CreativeSpaceScene.BuildYourMissionPanel),
            ("CreatorInfoInputPanel", "nameInputField", (Func<Component, object>)CreativeSpaceScene.NameInputField),
            CreativeSpaceScene.Hidden("MapCreationManager", "placeItemIndicatorObj"),
            ("CreativeSpaceSceneManager", "topTextBoxObj", GameScene.HiddenHolding("topTextBoxObj", "topTextBox*")),
            ("CreativeSpaceSceneManager", "verifyQuestionBtnObj", (Func<Component, object>)CreativeSpaceScene.VerifyButton),
            ("CreativeSpaceSceneManager", "validatingSetupOverlayObj", GameScene.HiddenHolding("validatingSetupOverlayObj", "validatingSetup*")),
            CreativeSpaceScene.Hidden("CreativeSpaceSceneManager", "relocatingModeGridObj"),
            ("CreativeSpaceSceneManager", "missionCreateSuccessOverlayObj", GameScene.HiddenHolding("missionCreateSuccessOverlayObj", "createSuccess*")),
            ("CreativeSpaceSceneManager", "invalidSetupOverlayObj", (Func<Component, object>)CreativeSpaceScene.InvalidSetupOverlay),
            ("CreativeSpaceSceneManager", "additionalObjTypeIntroPanelObj", GameScene.HiddenHolding("additionalObjTypeIntroPanelObj", "additionalObj*")),
            ("CreativeSpaceSceneManager", "buildYourMissionOverlayObj", GameScene.Make(c => GameScene.Holding(c, "buildYourMissionOverlayObj", "buildYourMission*"))) },
        ["ARGameMode_CreativeSpace"] = CreativeSpaceScene.PlayValues(),
        ["Classroom"] = ClassroomScenes.ClassroomValues,
        ["ARGameMode_ClassroomCollab"] = ClassroomScenes.CollabValues(),
    };

    /// Roots that the scene file nests under another root (parent root name, or null) or keeps inactive at load.
    public static readonly Dictionary<string, (string name, string parent, bool active)[]> Layout = new Dictionary<string, (string, string, bool)[]> {
        // The scanner panel carries its manager, so the camera runs only while the panel is open.
        ["VerifyAppData"] = new[] { ("qrScanner", (string)null, false) },
        // The login form shows once the version and token checks have answered, the gender step after a login.
        ["Login"] = new[] { ("loginUI", (string)null, false), ("chooseGenderUI", null, false) },
        ["LearningKit"] = new[] {
            ("ARBGSwiper", "LearningKitSceneManager", true), ("stageObjectContainerTransform", "ARBGSwiper", true),
            ("arBGObj", "stageObjectContainerTransform", true), ("speedMatchObj", "stageObjectContainerTransform", true),
            ("thunderGoObj", "stageObjectContainerTransform", true),
            ("activationBannerObj", null, false), ("dimImageObj", null, false), ("timeToLearnPanelObj", null, false), ("stageDescriptionPanel", null, false) },
        ["ClassroomSelectLevel"] = new[] { ("QuestionDetailPanel", (string)null, false) },
        ["Classroom"] = new[] { ("CollabQuestionSelectionPanel", (string)null, false),
            ("playModeBtn_2P", "CollabQuestionSelectionPanel", true), ("playModeBtn_4P", "CollabQuestionSelectionPanel", true) },
        ["ARGameMode_CreativeSpace"] = new[] { ("ResultPanel", (string)null, false) },
        ["CreativeSpace"] = new[] {
            ("QuestionDetailPanel", (string)null, false), ("CreatorInfoInputPanel", null, false), ("RelocationControlButtons", null, false) },
        ["LearningCenterLevel"] = new[] {
            ("levelSelectOverlay", (string)null, false), ("levelSelectParent", "levelSelectOverlay", true),
            ("leftArrow", "chapterArrows", true), ("rightArrow", "chapterArrows", true),
            ("stageDescriptionPanel", null, false), ("stageDescriptionPanelSmall", null, false) }.Concat(NetScenes.InvitationLayout).ToArray(),
        ["ARGameMode_Collaboration"] = NetScenes.CollaborationLayout,
        ["StageMap"] = new[] { ("stageDescriptionPanel", (string)null, false), ("stageDescriptionPanelSmall", null, false) },
    };

    /// GameObject fields that hold a prefab (field name -> the prefab's root components).
    public static readonly Dictionary<string, Type[]> FieldPrefabs = new Dictionary<string, Type[]> {
        ["pendingCmdObjTemplate"] = new[] { typeof(RectTransform), typeof(CRCollabPendingCommandBehaviour) },
        ["lessonButtonPrefab"] = new[] { typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(LessonButtonController) },
        ["lessonScrollRectPrefab"] = new[] { typeof(RectTransform), typeof(SelectChapterScrollManager) },
        ["chapterPrefab"] = new[] { typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(ChapterInfo), typeof(ChapterInfoUI) },
        ["bookPagePrefab"] = new[] { typeof(RectTransform), typeof(ScrollPageInfo) },
        ["thumbnailPrefab"] = new[] { typeof(RectTransform), typeof(TextbookThumbnail) },
        ["missionPrefab"] = new[] { typeof(RectTransform), typeof(MissionButtonController) },
        ["directionCmdBlockTemplate"] = new[] { typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(BoxCollider), typeof(LCActionBlocksAnswer) },
        ["actionCmdBlockTemplate"] = new[] { typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(BoxCollider), typeof(LCActionBlocksAnswer) },
        ["userAndStatusPrefab"] = new[] { typeof(RectTransform), typeof(UserAndOnlineStatus) },
        ["collaborationCoursePrefab"] = new[] { typeof(RectTransform), typeof(CollaborationCourseController) },
        ["studentNamePrefab"] = new[] { typeof(RectTransform), typeof(SelectStudentNameController) },
        ["missionPanelPrefabDrawer0"] = new[] { typeof(RectTransform), typeof(SelectQuestionPanel_Single) },
        ["missionPanelPrefabDrawer1"] = new[] { typeof(RectTransform), typeof(SelectQuestionPanel_Collaboration) },
        ["tileTemplateArray0"] = new[] { typeof(CSTileBehaviour) },
        ["tileTemplateArray1"] = new[] { typeof(CSTileBehaviour) },
        ["selectLevelBtnPrefab"] = new[] { typeof(RectTransform), typeof(SelectCreativeLevelInfo) },
        ["levelSelectPrefab"] = new[] { typeof(RectTransform), typeof(LevelSelect) },
        ["chapterPanelPrefab"] = new[] { typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(ChapterPanel) },
        ["missionPanelPrefab_Single"] = new[] { typeof(RectTransform), typeof(SelectQuestionPanel_Single) },
        ["missionPanelPrefab_Collaboration"] = new[] { typeof(RectTransform), typeof(SelectQuestionPanel_Collaboration) },
        ["levelPrefab"] = new[] { typeof(RectTransform), typeof(LevelObject) },
        ["levelButton"] = new[] { typeof(RectTransform), typeof(LevelDeveloperButton) },
    };

    /// Values that prefabs set in the inspector on their root's components: prefab name -> (field, value made from the component).
    public static readonly Dictionary<string, (string field, Func<Component, object> value)[]> PrefabValues = new Dictionary<string, (string, Func<Component, object>)[]> {
        // The key is the prefab's name, the last segment of "Prefabs/ParentalGateCanvas" in
        // Prefabs. Each func gets the root component that declares the field.
        // wholeParentalGateObject is set to the canvas root itself, so hiding it hides the whole
        // gate.
        ["ParentalGateCanvas"] = new (string, Func<Component, object>)[] { ("wholeParentalGateObject", c => c.gameObject),
            // Each answer button's click goes to the controller with that button.
            ("ansBtnContainer", c => {
                // GetComponentsInChildren(true) also includes inactive answers. FieldChildren
                // gives ansBtnContainer four ParentalGateAnsBtn children, so four Buttons are
                // added. Each calls AnswerBtnClicked on the root's ParentalGateController, with
                // that answer as its argument. nameof makes a renamed method a compile error
                // instead of a silent miss.
                foreach (var answer in ((ParentalGateView)c).ansBtnContainer.GetComponentsInChildren<ParentalGateAnsBtn>(true))
                    answer.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener(c.GetComponent<ParentalGateController>(), nameof(ParentalGateController.AnswerBtnClicked), answer);
                // Returns the container unchanged, so the field keeps the object whose children
                // were just wired.
                return ((ParentalGateView)c).ansBtnContainer; }) },
        ["chapterPanelPrefab"] = LevelScene.ChapterPanelPrefabValues,
    };

    /// Transform fields whose object holds that many children, each with these components (field name -> children).
    public static readonly Dictionary<string, (int count, Type[] components)> FieldChildren = new Dictionary<string, (int, Type[])> {
        // The key is a field name, so any ansBtnContainer field gets four children, each carrying
        // ParentalGateAnsBtn. These four are the answers that the ParentalGateCanvas entry above
        // turns into buttons.
        ["ansBtnContainer"] = (4, new[] { typeof(ParentalGateAnsBtn) }),
    };

    /// Array fields that the scene file fills with that many entries ("Class.field" -> count).
    public static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int> {
        ["LCCommandUIManager.collaborationCanvasObjects"] = 2, ["LCMultiplayerManager.readyColor"] = 4, ["LCMultiplayerManager.playerColor"] = 8,
        ["LCMultiplayerManager.resultPlayerNames"] = 4, ["CollaborationPauseMenu.frameColors"] = 4,
        ["TeacherInvitation.missionTexts"] = 3, ["TeacherInvitation.waitingRoomMissionTexts"] = 3,
        ["SelectStudentNameController.studentNameBtnSpriteDrawer"] = 2, ["SelectStudentNameController.studentNameColorDrawer"] = 2,
        ["LKChapterPageManager.missionPanelPrefabDrawer"] = 2,
        ["LearningKitSceneUIManager.sceneItemObjDrawer"] = 2,
        ["LearningKitSceneUIManager.sceneItemSelectionBtnDrawer"] = 2,
        ["CreativeSpaceMapCreationManager.tileTemplateArray"] = 2,
        ["CSGameMapManager.tileTypes"] = 3,
        ["CSPlayerController.sfxes"] = 2,
        ["ClassroomCollaborationAllTagUIManager.heightRefObjects"] = 3,
        ["CRCollabMissionDescriptionPanelManager.descImgSpriteArr"] = 3, ["ClassroomCollaborationResultPanelBehaviour.playerHeadObjArr"] = 4,
        ["ClassroomCommandUIManager.collaborationCanvasObjects"] = 2, ["ClassroomCollaborationTagView.teamBaseSprites"] = 4,
        ["LearningCenterLevelManager.planets"] = 4,
        ["LearningCenterLevelManager.orderedGetFullVersionSpriteList"] = 4, ["VerifyAppData.orderedExplorerProgramSpriteList"] = 4,
        ["LearningCenterLevelUIManager.backgroundAuraColorsDrawer"] = 4,
        ["SelectQuestionPanel_Single.stars"] = 3,
        ["StageDescriptionPanel.localizedLabels"] = 6,
        ["LevelMapManager.localizedLabels"] = 1,
        ["LevelMapManager.levelScrollRect"] = 2,
        ["EntireStageObject.routeProgressImages"] = 2,
        ["LevelStageObject.stageStatusSprites"] = 3,
        ["LevelStageObject.stars"] = 3,
    };

    /// Resources path -> the prefab's root components
    public static readonly Dictionary<string, Type[]> Prefabs = new Dictionary<string, Type[]> {
        ["Prefabs/LCGeneralPopupCanvas"] = new[] { typeof(Canvas), typeof(LCGeneralAlertPopupViewController) },
        ["Prefabs/LCGeneralPopupCanvas_Type2"] = new[] { typeof(Canvas), typeof(LCGeneralAlertPopupViewController) },
        ["Prefabs/LCGeneralLoadingCanvas"] = new[] { typeof(Canvas) },
        ["Prefabs/ParentalGateCanvas"] = new[] { typeof(Canvas), typeof(ParentalGateController), typeof(ParentalGateModel), typeof(ParentalGateView) },
    };
}}
