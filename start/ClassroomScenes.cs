// The classroom scenes' inspector content that no code makes: the Classroom menu's play-mode and difficulty
// buttons of the collaboration question panel, and the shared-screen game scene (ARGameMode_ClassroomCollab),
// which has the single game's map and block prefabs with the classroom's spaceman (CRCollabPlayerController).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Dallatix.MathPlayground.Classroom.CoordinateGame;

namespace Start
{
    public static class ClassroomScenes
    {
        public static readonly (string, string, object)[] ClassroomValues = {
            ("playModeBtn_2P", "playMode", ClassroomCollabQuestionSelectionPanelManager.PlayMode.TwoPlayers),
            ("playModeBtn_4P", "playMode", ClassroomCollabQuestionSelectionPanelManager.PlayMode.FourPlayers),
            ("CollabQuestionSelectionPanel", "playModeBtnList", GameScene.Make(c =>
                UnityEngine.Object.FindObjectsOfType<ClassroomCollabPlayModeButtonController>(true).OrderBy(b => b.name).ToList())),
            ("CollabQuestionSelectionPanel", "difficultyBtnList", GameScene.Make(c => new[] { "easy", "inter", "hard", "random" }
                .Select(n => Child(c.gameObject, "difficultyBtn_" + n).AddComponent<Button>()).ToList())),
            ("CollabQuestionSelectionPanel", "difficultyBtnTextList", GameScene.Make(c => {
                var p = (ClassroomCollabQuestionSelectionPanelManager)c;
                return new List<Text> { p.difficultyBtnText_easy, p.difficultyBtnText_inter, p.difficultyBtnText_hard }; })),
            // The QR login panel's button to the Edmodo group dialogue.
            ("loginPanelCtrl", "joinEdmodoGroupBtnText", GameScene.Make(c => {
                var panel = (ClassroomLoginPanelController)c;
                GameScene.WiredButton(panel.gameObject, "joinEdmodoGroupBtn", panel.OnJoinEdmodoGroupBtnClick, panel.joinEdmodoGroupBtnText);
                return panel.joinEdmodoGroupBtnText; })),
        };

        /// <summary>The single game's map and block content (not its scene manager's), with the classroom spaceman as the
        /// player template.</summary>
        public static (string, string, object)[] CollabValues() => GameScene.Values().Where(v => v.Item2 != "playerCtrlTemplate" && v.Item1 != "GameSceneManager")
            .Concat(new (string, string, object)[] {
                ("CodingGameManager", "playerCtrlTemplate", GameScene.Make(c => Player())),
                ("GameSceneManager", "leaveRoomPanel", GameScene.Make(c => GameScene.Hidden(((ClassroomGameSceneUIManager)c).leaveRoomPanel))),
                // The multiplayer manager's reconnect panel and menus block dragging while they show.
                ("pauseMenu", "menuOverlay", NetScenes.Inactive("menuOverlay")),
                ("observerMenu", "menuOverlay", NetScenes.Inactive("menuOverlay")),
                ("MultiplayerManager", "reconnectingPanel", NetScenes.Inactive("reconnectingPanel")),
                // The retry button shows after a run that not every player finished.
                ("GameSceneManager", "tryAgainButton", GameScene.Make(c => {
                    var button = GameScene.Hidden(((ClassroomGameSceneUIManager)c).tryAgainButton);
                    button.AddComponent<Button>().onClick.AddListener(UnityEngine.Object.FindObjectOfType<ClassroomCodingGameManager>(true).OnTryAgainBtnClick);
                    return button; })),
                // The mission intro's start button closes it.
                ("playModeDescriptionOverlayObj", "startBtn", GameScene.Make(c => {
                    var intro = (CRCollabMissionDescriptionPanelManager)c;
                    intro.startBtn.onClick.AddListener(intro.OnStartBtnClick);
                    return intro.startBtn; })),
                // A tag fades in, and out on its trigger; the fade-out clip's end calls the tag's animation event, which removes it.
                ("TagManager", "tagControllerTemplate", GameScene.Make(c => Tag())),
                // The result panel opens at the end of a won round.
                ("StageResult", "crCollabResultPanel", GameScene.Make(c => { ((LCStageResult)c).crCollabResultPanel.gameObject.SetActive(false); return ((LCStageResult)c).crCollabResultPanel; })) })
            .Concat(Enumerable.Range(1, 4).SelectMany(i => new (string, string, object)[] {
                ("CommandManager_" + i, "joinBtn", GameScene.Make(c => JoinButton((ClassroomCommandManager)c))),
                ("CommandManager_" + i, "runButton_Collaboration", GameScene.Make(c => Wired((ClassroomCommandUIManager)c, ((ClassroomCommandUIManager)c).runButton_Collaboration,
                    c.GetComponent<ClassroomCommandManager>().OnClassroomModeReadyBtnClick))),
                ("CommandManager_" + i, "stopButton", GameScene.Make(c => Wired((ClassroomCommandUIManager)c, ((ClassroomCommandUIManager)c).stopButton,
                    c.GetComponent<ClassroomCommandManager>().OnClassroomModeStopBtnClick))),
                // The main panel sits in a scroll mask (the UI manager reads its parent's RectTransform).
                ("CommandManager_" + i, "mainPanel", GameScene.Make(c => {
                    var ui = (ClassroomCommandUIManager)c;
                    var mask = new GameObject("mainPanelMask", typeof(RectTransform)) { placeholder = true };
                    mask.transform.SetParent(ui.commandUIObj.transform, false);
                    ui.mainPanel.transform.SetParent(mask.transform, false);
                    return ui.mainPanel; })),
                // A player's panel opens when the game shows the command UI of the players in the question. Each player
                // has a column of the shared screen; a dropped block lies left of the point it is dropped at, so the main
                // panel sits near the column's right edge.
                ("CommandManager_" + i, "commandUIObj", GameScene.Make(c => {
                    var panel = GameScene.Hidden(((ClassroomCommandUIManager)c).commandUIObj);
                    panel.transform.position = new Vector3(i * Screen.width / 4f - Screen.width / 32f, Screen.height / 2f, 0);
                    return panel; })),
                // The player's palette lies at the top of the player's column, above the program: a dragged block hangs
                // left of and just above the finger, and a placed block reaches right into the next column below its
                // panel's top, so a block dragged down to the panel meets no other player's blocks or drop area.
                ("CommandManager_" + i, "answerBlockContainer", GameScene.Make(c => {
                    var palette = ((ClassroomCommandUIManager)c).answerBlockContainer;
                    palette.transform.position = new Vector3((i - 0.5f) * Screen.width / 4f, Screen.height * 7 / 8f, 0);
                    return palette; })),
                // The panels' drop areas (layer 8, as in the single game): a player's main panel base sits in the middle of
                // that player's column, where the player's dropped blocks lie and no other player's; the top and function
                // panels' areas lie off screen.
                ("CommandManager_" + i, "mainPanelBaseCollider", GameScene.Make(c => {
                    var box = GameScene.DropArea(((ClassroomCommandManager)c).mainPanelBaseCollider, "mainPanelCommandsParent", Screen.width / 8f);
                    box.transform.position = new Vector3((i - 0.5f) * Screen.width / 4, Screen.height / 2f, 0);
                    return box; })),
                ("CommandManager_" + i, "mainPanelTopCollider", GameScene.Make(c => GameScene.DropArea(((ClassroomCommandManager)c).mainPanelTopCollider, "mainPanel1stChildCollider", -1e6f))),
                ("CommandManager_" + i, "functionOnePanelBaseCollider", GameScene.Make(c => GameScene.DropArea(((ClassroomCommandManager)c).functionOnePanelBaseCollider, "functionOnePanelCommandsParent", -1e6f))),
                ("CommandManager_" + i, "functionOnePanelTopCollider", GameScene.Make(c => GameScene.DropArea(((ClassroomCommandManager)c).functionOnePanelTopCollider, "functionOnePanel1stChildCollider", -1e6f))),
                ("CommandManager_" + i, "functionTwoPanelBaseCollider", GameScene.Make(c => GameScene.DropArea(((ClassroomCommandManager)c).functionTwoPanelBaseCollider, "functionTwoPanelCommandsParent", -1e6f))),
                ("CommandManager_" + i, "functionTwoPanelTopCollider", GameScene.Make(c => GameScene.DropArea(((ClassroomCommandManager)c).functionTwoPanelTopCollider, "functionTwoPanel1stChildCollider", -1e6f))) })).ToArray();

        /// <summary>A player's hold-to-join button, on the player's panel inside the area that it hides once the
        /// player has joined.</summary>
        static CRCollabJoinButtonBehaviour JoinButton(ClassroomCommandManager manager)
        {
            // The filler gives every manager the first one's button: each player has a button of its own.
            manager.joinBtn.gameObject.SetActive(false);
            var button = Child(Child(manager.GetComponent<ClassroomCommandUIManager>().commandUIObj, "joinBtnArea"), "joinBtn");
            button.AddComponent<Button>();
            var join = button.AddComponent<CRCollabJoinButtonBehaviour>();
            join.cmdManager = manager;
            join.buttonImg = button.AddComponent<Image>();
            join.buttonHandImg = Child(button, "buttonHandImg").AddComponent<Image>();
            join.clickFillImg = Child(button, "clickFillImg").AddComponent<Image>();
            join.glowEffectImg = Child(button, "glowEffectImg").AddComponent<Image>();
            return join;
        }

        /// <summary>The button on a panel object, with the handler that the scene wires to its click.</summary>
        static GameObject Wired(ClassroomCommandUIManager ui, GameObject go, UnityEngine.Events.UnityAction onClick)
        {
            go.transform.SetParent(ui.commandUIObj.transform, false);
            (go.GetComponent<Button>() ?? go.AddComponent<Button>()).onClick.AddListener(onClick);
            return go;
        }

        /// <summary>The tag prefab: its animator on its root, whose controller plays FadeOut on the "fadeOut" trigger.</summary>
        static ClassroomCollaborationTagController Tag()
        {
            var root = Host.BuildPrefab("Tag", new[] { typeof(RectTransform), typeof(Animator), typeof(ClassroomCollaborationTagController) });
            var tag = root.GetComponent<ClassroomCollaborationTagController>();
            tag.animator = root.GetComponent<Animator>();
            tag.animator.runtimeAnimatorController = new RuntimeAnimatorController {
                animationClips = new[] { new AnimationClip { name = "FadeIn" },
                    new AnimationClip { name = "FadeOut", events = new[] { new AnimationEvent { functionName = nameof(tag.OnFinishedFadeOutAnimEvent) } } } },
                TriggerStates = { ["fadeOut"] = "FadeOut" } };
            return tag;
        }

        static PlayerCtrlBase Player()
        {
            var root = Host.BuildPrefab("CRCollabPlayer", new[] { typeof(CRCollabPlayerController), typeof(BoxCollider) });
            root.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            var p = root.GetComponent<CRCollabPlayerController>();
            p.genderSpaceman = new[] { Child(root, "boy"), Child(root, "girl") };
            EngineHost.MakeAsset(root);
            return p;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
