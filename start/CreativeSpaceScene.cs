// What the CreativeSpace (mission editor) and ARGameMode_CreativeSpace (play) scene files hold beside their
// root components: the editor's tile and piece templates, its four add-piece buttons, the verify button, the
// overlays it keeps hidden at load and the name field's wiring; the play scene's board prefabs and spaceman.
// SceneTable's Values hand them to the fields that the scene files set.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static CreativeSpaceMapCreationManager;

namespace Start
{
    public static class CreativeSpaceScene
    {
        /// The add-piece buttons (roots of the CreativeSpace scene) and their piece types.
        public static readonly (string name, CreativeSpaceMapCreationManager.Type type)[] Buttons = {
            ("Button_Create_Start", CreativeSpaceMapCreationManager.Type.StartPoint),
            ("Button_Create_Goal", CreativeSpaceMapCreationManager.Type.EndPoint),
            ("Button_Create_Crystal", CreativeSpaceMapCreationManager.Type.Crystal),
            ("Button_Create_Obstacle", CreativeSpaceMapCreationManager.Type.Obstacle) };

        /// An inactive template under the owner, its component filled as a scene object (a placeholder adds it).
        static T Template<T>(Component owner, string name) where T : Component
        {
            var go = new GameObject(name) { placeholder = true };
            go.SetActive(false);
            go.transform.SetParent(owner.transform, false);
            return go.GetComponent<T>();
        }

        /// The tiles are on the layer that the editor's drag raycast hits (1 << 22).
        public static object TileTemplates(Component c)
        {
            var tiles = ((CreativeSpaceMapCreationManager)c).tileTemplateArray;
            foreach (var tile in tiles) { tile.layer = 22; tile.AddComponent<BoxCollider>(); }
            return tiles;
        }

        public static object PieceTemplates(Component c) => Buttons.Select(b =>
        {
            var piece = b.type == CreativeSpaceMapCreationManager.Type.StartPoint
                ? Template<CSStartPointBehaviour>(c, "Piece_" + b.type) : Template<CSAdditionalObjectBehaviour>(c, "Piece_" + b.type);
            piece.objType = b.type;
            return new TypeTemplatePair { type = b.type, template = piece.gameObject };
        }).ToList();

        /// Each button's own Button is wired to its OnBtnClick, as the scene file wires it.
        public static object ButtonPairs(Component c) => Buttons.Select(b =>
        {
            var button = UnityEngine.Object.FindObjectsOfType<CSAdditionalButton>(true).First(x => x.name == b.name);
            button.buttonType = b.type;
            button.selfButton.onClick.AddListener(button.OnBtnClick);
            return new TypeButtonPair { type = b.type, button = button };
        }).ToList();

        /// One intro sprite per piece type, in the order of the Type enum after None.
        public static object IntroSprites(Component c) =>
            Enumerable.Range(0, 4).Select(i => (Sprite)Activator.CreateInstance(typeof(Sprite), true)).ToList();

        /// The intro overlay that the scene manager hides is the UI manager's.
        public static object BuildYourMissionPanel(Component c) => c.GetComponent<CSMapEditingSceneUIManager>().buildYourMissionOverlayObj;

        /// The name field's edits go to the panel's per-keystroke filter, as the scene file wires it.
        public static object NameInputField(Component c)
        {
            var panel = c.GetComponent<CSMapCreatorInfoInputPanelManager>();
            panel.uiManager.nameInputField.onValueChanged.AddListener(panel.OnCreatorNameInpufieldValueChange);
            return panel.uiManager.nameInputField;
        }

        /// The verify button: hidden until a start and a goal are placed, its click the map check.
        public static object VerifyButton(Component c)
        {
            var go = ((CSMapEditingSceneUIManager)c).verifyQuestionBtnObj;
            go.SetActive(false);
            go.AddComponent<UnityEngine.UI.Image>();
            go.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(UnityEngine.Object.FindObjectOfType<CreativeSpaceMapCreationManager>(true).OnCreateFinishBtnClick);
            return go;
        }

        /// The map camera looks down on the board's middle from the rig that a drag pans.
        public static object MapCamera(Component c)
        {
            var editor = (CreativeSpaceMapCreationManager)c;
            editor.mapCamera.transform.SetParent(editor.mapCamMovementParent, false);
            editor.mapCamera.transform.localPosition = new Vector3(8, 20, 8);
            editor.mapCamera.transform.localRotation = Quaternion.Euler(90, 0, 0);
            return editor.mapCamMovementParent;
        }

        /// A mission list: its rows' parent is the content of the list's scroll view (500 high, the content's top at the
        /// view's top, as tall as its rows), whose moves go to the list's handler (a drag to the end loads the next page),
        /// as the scene file wires them.
        public static (string, string, object) MissionList(string path) => (path, "quesitonScrollRect", (Func<Component, object>)(c =>
        {
            var scroll = ((SelectCreativeLevelScrollUIManager)c).quesitonScrollRect;
            var list = c.GetComponent<SelectCreativeLevelScrollManager>();
            UnityEngine.Object.DestroyImmediate(list.selectLevelParent.gameObject);
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(400, 500);
            var content = new GameObject("selectLevelParent", typeof(RectTransform), typeof(Rows));
            content.transform.SetParent(scroll.transform, false);
            ((RectTransform)content.transform).pivot = new Vector2(0.5f, 1);
            content.transform.localPosition = new Vector3(0, 250, 0);
            list.selectLevelParent = content.transform;
            scroll.content = (RectTransform)content.transform;
            scroll.onValueChanged.AddListener(list.OnQuestionListScrollRectValueChanged);
            return scroll;
        }));

        /// Stands for the list content's vertical layout group and content size fitter (the engine stand-in's layout
        /// components are inert): the content is as tall as its rows, 100 each.
        class Rows : MonoBehaviour
        {
            void LateUpdate() => ((RectTransform)transform).sizeDelta = new Vector2(400, transform.childCount * 100);
        }

        /// The invalid-setup dialogue, hidden, with its texts and its confirm button, which closes it.
        public static object InvalidSetupOverlay(Component c)
        {
            var ui = (CSMapEditingSceneUIManager)c;
            var overlay = (GameObject)GameScene.HiddenHolding("invalidSetupOverlayObj", "invalidSetup*")(c);
            GameScene.WiredButton(overlay, "invalidSetupConfirmBtn", () => ui.SetInvalidSetupOverlayActive(false), ui.invalidSetupConfirmBtnText);
            return overlay;
        }

        /// A GameObject field's object that the scene file keeps inactive at load.
        public static (string, string, object) Hidden(string path, string field) => (path, field, GameScene.HiddenHolding(field));

        public static object PlayerTemplate(Component c) => Template<CSPlayerController>(c, "playerCtrlTemplate");

        /// The play scene: the single-player game's command panel, blocks, tutorial overlay and hidden stage result panel (GameScene) with the board prefabs
        /// of CSGameMapManager (checkerboard and start tiles, crystal, goal, trap) and the spaceman.
        public static (string, string, object)[] PlayValues() => GameScene.Values().Where(v => v.Item1 == "CommandManager" || v.Item1 == "GameSceneAssetRef" || v.Item1 == "TutorialManager" || v.Item1 == "resultPanel").Concat(new (string, string, object)[] {
            ("CodingGameManager", "playerCtrlTemplate", (Func<Component, object>)PlayerTemplate),
            ("GameMapManager", "tileTypes", (Func<Component, object>)(c => new[] { "Blue", "White", "Player" }
                .Select(n => new TileType { name = n, tileVisualPrefab = GameScene.Asset(Host.BuildPrefab("Tile" + n, new[] { typeof(Animator) })) }).ToArray())),
            ("GameMapManager", "starPrefab", (Func<Component, object>)(c => {
                var crystal = Host.BuildPrefab("Crystal", new[] { typeof(CollectableItem) });
                crystal.GetComponent<CollectableItem>().collectableType = GameMapGeneralInfo.CollectableType.GoodCrystal;
                return GameScene.Asset(crystal); })),
            ("GameMapManager", "endObjectPrefab", (Func<Component, object>)(c => GameScene.Asset(Host.BuildPrefab("Goal", new System.Type[0])))),
            ("GameMapManager", "obstaclePrefab", (Func<Component, object>)(c => GameScene.Asset(Host.BuildPrefab("Trap", new[] { typeof(Animator) })))),
        }).ToArray();

    }
}
