// The single-player coding-game scene's inspector content that no code makes: the tile, end-point, crystal,
// switch-and-door and player prefabs of the map manager and the coding-game manager, and the block prefabs and
// block sprites of GameSceneAssetRef. Each prefab has the parts the game's code reaches for (colliders named as
// LCPlayerController's triggers read them, the gender models and animators, the block scripts per command type).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class GameScene
    {
        /// <summary>(object path tail, field, value) for SceneTable.Values of a scene with LCStageMapManager,
        /// a coding-game manager and GameSceneAssetRef.</summary>
        public static (string, string, object)[] Values() => new (string, string, object)[] {
            ("StageMapManager", "tileTypes", Make(c => new[] {
                new TileType { name = "Normal", tileVisualPrefab = Host.BuildPrefab("Tile", new Type[0]) },
                new TileType { name = "Broken", tileVisualPrefab = Asset(BrokenTile()) } })),
            ("StageMapManager", "endObjectPrefab", Make(c => Asset(WithTrigger(Host.BuildPrefab("EndPoint", new Type[0]), "endPoint")))),
            ("StageMapManager", "starPrefab", Make(c => Crystal("Crystal", "collectable", GameMapGeneralInfo.CollectableType.GoodCrystal))),
            ("StageMapManager", "badCrystalPrefab", Make(c => Crystal("BadCrystal", "badCrystal", GameMapGeneralInfo.CollectableType.BadCrystal))),
            ("StageMapManager", "switchAndTargetPrefab", Make(c => Enumerable.Range(0, 4).Select(i => SwitchAndDoor(i)).ToArray())),
            // The main panel sits at the top of its scroll mask (LCCommandUIManager reads its parent's RectTransform), which
            // fills the command panel's area; the palette stays at the screen's bottom left, outside it.
            ("CommandManager", "mainPanel", Make(c => {
                var panel = ((LCCommandUIManager)c).mainPanel;
                var mask = new GameObject("mainPanelMask", typeof(RectTransform)) { placeholder = true };
                mask.transform.SetParent(c.transform, false);
                mask.transform.position = PanelArea.center;
                ((RectTransform)mask.transform).sizeDelta = PanelArea.size;
                panel.transform.SetParent(mask.transform, false);
                panel.transform.localPosition = new Vector3(0, PanelArea.height / 2 - 50, 0);
                return panel; })),
            // The run button holds its label and image (its fades reach them as its children).
            ("CommandManager", "runButton_Single", Make(c => Holding(c, "runButton_Single", "runButtonText_Single", "runButtonImage_Single"))),
            // The tutorial's dimming overlay shows only while a hint is open (blocks cannot be dragged under it).
            ("TutorialManager", "overlay", Make(c => Hidden(((TutorialManager)c).overlay))),
            // The pause panel opens on pause.
            ("GameSceneManager", "leaveRoomPanel", Make(c => Hidden(((SingleModeGameSceneUIManager)c).leaveRoomPanel))),
            // The result panel opens at the end of a game, holding its texts and buttons and three star objects that light up.
            ("resultPanel", "resultPanel", HiddenHolding("resultPanel", "*")),
            ("resultPanel", "stars", Make(c => new[] { 1, 2, 3 }.Select(i => Hidden(Child(((ResultPanel)c).resultPanel, "star" + i))).ToArray())),
            // The panels' drop areas (layer 8): a panel's base ("CommandsParent") covers the panel on screen, its top
            // ("1stChildCollider") sits above the first block. Here the main panel's base takes every drop that meets no
            // block (it stands for the panel in focus) and covers the panel's area; the function panels' areas lie off screen.
            ("CommandManager", "mainPanelBaseCollider", Make(c => {
                var box = DropArea(((LCCommandManager)c).mainPanelBaseCollider, "mainPanelCommandsParent", 1);
                box.transform.position = PanelArea.center;
                box.size = new Vector3(PanelArea.width, PanelArea.height, 10);
                return box; })),
            ("CommandManager", "mainPanelTopCollider", Make(c => DropArea(((LCCommandManager)c).mainPanelTopCollider, "mainPanel1stChildCollider", -1e6f))),
            ("CommandManager", "functionOnePanelBaseCollider", Make(c => DropArea(((LCCommandManager)c).functionOnePanelBaseCollider, "functionOnePanelCommandsParent", -1e6f))),
            ("CommandManager", "functionOnePanelTopCollider", Make(c => DropArea(((LCCommandManager)c).functionOnePanelTopCollider, "functionOnePanel1stChildCollider", -1e6f))),
            ("CommandManager", "functionTwoPanelBaseCollider", Make(c => DropArea(((LCCommandManager)c).functionTwoPanelBaseCollider, "functionTwoPanelCommandsParent", -1e6f))),
            ("CommandManager", "functionTwoPanelTopCollider", Make(c => DropArea(((LCCommandManager)c).functionTwoPanelTopCollider, "functionTwoPanel1stChildCollider", -1e6f))),
            // The camera the blocks are dragged with: it looks at the canvas plane 9.5 ahead (LCActionBlocksAnswer.Dragging),
            // where the blocks are laid out in pixels, so a screen point is that point on the canvas.
            ("GameSceneAssetRef", "cameraForInteraction", Make(c => InteractionCamera(c.transform))),
            ("CodingGameManager", "playerCtrlTemplate", Make(c => Player())),
            ("GameSceneAssetRef", "commandTypePrefabMappingList", Make(c => new List<CommandTypePrefabMapping> {
                Blocks(CommandDetails.CommandType.Action, typeof(LCActionBlocks)),
                Blocks(CommandDetails.CommandType.Loop, typeof(LCActionBlocks), typeof(LCLoopActionBlock)),
                Blocks(CommandDetails.CommandType.If, typeof(LCActionBlocks), typeof(LCIfActionBlock)),
                Blocks(CommandDetails.CommandType.Function, typeof(FunctionActionBlock)) })),
            ("GameSceneAssetRef", "commandUIMappingList", Make(c => ((CommandDetails.CommandActions[])Enum.GetValues(typeof(CommandDetails.CommandActions)))
                .Where(a => a != CommandDetails.CommandActions.NotCommand)
                .Select(a => new CommandUIMapping { commandAction = a, actionBlockButtonSprite = new Sprite { name = a + "Button" }, iconSprite = new Sprite { name = a + "Icon" } }).ToList())),
        };

        internal static Func<Component, object> Make(Func<Component, object> make) => make;

        /// <summary>The command panel's area on screen: the right half.</summary>
        static readonly Rect PanelArea = new Rect(Screen.width / 2f, 0, Screen.width / 2f, Screen.height);

        static GameObject WithTrigger(GameObject root, string colliderName, Transform parent = null)
        {
            var go = new GameObject(colliderName);
            go.transform.SetParent(parent ?? root.transform, false);
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(0.5f, 0.5f, 0.5f);
            return root;
        }

        static GameObject BrokenTile()
        {
            var root = Host.BuildPrefab("BrokenTile", new Type[0]);
            var floor = new GameObject("Floor");
            floor.transform.SetParent(root.transform, false);
            var tile = floor.AddComponent<LCBrokenTile>();
            tile.dangerFloors = new[] { new GameObject("piece", typeof(Rigidbody)) };
            tile.dangerFloors[0].transform.SetParent(floor.transform, false);
            return root;
        }

        static GameObject Crystal(string name, string colliderName, GameMapGeneralInfo.CollectableType type)
        {
            var root = Host.BuildPrefab(name, new[] { typeof(CollectableItem) });
            root.GetComponent<CollectableItem>().collectableType = type;
            return Asset(WithTrigger(root, colliderName));
        }

        static GameObject SwitchAndDoor(int i)
        {
            var root = Host.BuildPrefab("SwitchAndDoor" + i, new[] { typeof(FloorSwitchesAndDoor) });
            var sd = root.GetComponent<FloorSwitchesAndDoor>();
            sd.switchGameObject.name = "FloorSwitch";
            sd.switchGameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            sd.switchGameObject.GetComponent<BoxCollider>().isTrigger = true;
            return Asset(root);
        }

        static PlayerCtrlBase Player()
        {
            var root = Host.BuildPrefab("Player", new[] { typeof(LCPlayerController), typeof(BoxCollider) });
            root.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            var p = root.GetComponent<LCPlayerController>();
            p.genderSpaceman = new[] { Child(root, "boy"), Child(root, "girl") };
            p.genderAnimator = p.genderSpaceman.Select(g => g.AddComponent<Animator>()).ToArray();
            p.genderRuntimeAnimators = new[] { new RuntimeAnimatorController { name = "boy" }, new RuntimeAnimatorController { name = "girl" } };
            Asset(root);
            return p;
        }

        /// <summary>Objects added to a prefab after it was built are taken out of the live scene as well.</summary>
        internal static GameObject Asset(GameObject root) { EngineHost.MakeAsset(root); return root; }

        /// <summary>size > 0: a box of that size where it is; size < 0: a small box that far off.</summary>
        internal static BoxCollider DropArea(BoxCollider box, string name, float size)
        {
            box.name = name;
            box.gameObject.layer = 8;
            box.isTrigger = true;
            if (size > 0) box.size = new Vector3(size, size, size);
            else box.transform.localPosition = new Vector3(size, size, size);
            return box;
        }

        static Camera InteractionCamera(Transform parent)
        {
            var camera = Child(parent.gameObject, "cameraForInteraction").AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = Screen.height / 2f;
            camera.nearClipPlane = 0;
            camera.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -9.5f);
            return camera;
        }

        internal static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

        /// <summary>A panel that the scene file keeps hidden (Holding, hidden).</summary>
        internal static Func<Component, object> HiddenHolding(string field, params string[] parts) => c => Hidden(Holding(c, field, parts));

        /// <summary>The panel object of the field, with the objects of the named fields (of any component on the same object)
        /// that were made under that object moved inside it; a name ending in '*' takes every field that begins so ("*": all
        /// of them).</summary>
        internal static GameObject Holding(Component c, string field, params string[] parts)
        {
            var panel = (GameObject)c.GetType().GetField(field).GetValue(c);
            foreach (var owner in c.GetComponents<Component>())
                foreach (var f in owner.GetType().GetFields())
                {
                    if (!parts.Any(p => p.EndsWith("*") ? f.Name.StartsWith(p.TrimEnd('*')) : p == f.Name)) continue;
                    var inside = f.GetValue(owner) is Component part ? part.gameObject : f.GetValue(owner) as GameObject;
                    if (inside != null && inside != panel && inside.transform.parent == c.transform) inside.transform.SetParent(panel.transform, false);
                }
            return panel;
        }

        /// <summary>A button of the scene file under the parent, holding its label (if the code reaches one), its click wired
        /// to the handler.</summary>
        internal static Button WiredButton(GameObject parent, string name, UnityEngine.Events.UnityAction onClick, Text label = null)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            label?.transform.SetParent(go.transform, false);
            var button = go.AddComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>A description panel's caption text sits in a box of its own, which SetImageText hides when there is no caption.</summary>
        internal static object Caption(Component panel)
        {
            var box = new GameObject("captionBox", typeof(RectTransform));
            box.transform.SetParent(panel.transform, false);
            var text = new GameObject("stageImageText", typeof(RectTransform));
            text.transform.SetParent(box.transform, false);
            return text.AddComponent<Text>();
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>A command type's palette block (Image, LCActionBlocks or FunctionActionBlock with its UI
        /// manager) and its answer block (BoxCollider, LCActionBlocksAnswer, and the loop or if script).</summary>
        static CommandTypePrefabMapping Blocks(CommandDetails.CommandType type, Type paletteScript, Type answerScript = null)
        {
            var answer = new List<Type> { typeof(RectTransform), typeof(Image), typeof(BoxCollider), typeof(LCActionBlocksAnswer) };
            if (answerScript != null) answer.Add(answerScript);
            var answerBlock = Host.BuildPrefab(type + "AnswerBlock", answer.ToArray());
            // A dragged block meets the blocks in the panels as triggers (LCActionBlocksAnswer.OnTriggerEnter).
            answerBlock.GetComponent<BoxCollider>().isTrigger = true;
            // The tube lock sits in its own holder, which the lock state shows or hides.
            var tubeLock = answerBlock.GetComponent<LCActionBlocksAnswer>().tubeLock;
            tubeLock.transform.SetParent(Child(answerBlock, "tubeLockHolder").transform, false);
            // A loop or if block's body starts below its header's drop area; its bottom drop area is a real collider, which
            // has no block script of its own (LCCommandManager.SetLineIndicatorActive tells it from a block by that).
            var withChild = answerBlock.GetComponent<IWithChildActionBlockAnswer>();
            if (withChild != null)
            {
                withChild.GetChildParent().transform.localPosition = new Vector3(248, -110, 0);
                withChild.GetBottomBoxCollider().gameObject.placeholder = false;
            }
            var ifBlock = answerBlock.GetComponent<LCIfActionBlock>();
            if (ifBlock != null)
            {
                // The four conditions (IfTypeEnum 1..4): their sprites and their buttons in the condition panel.
                ifBlock.ifConditionImages = Enumerable.Range(1, 4).Select(i => new Sprite { name = "ifCondition" + i }).ToArray();
                ifBlock.conditionsObject = Enumerable.Range(1, 4).Select(i => Child(ifBlock.ifButtonsContainer, "condition" + i)).ToArray();
            }
            Asset(answerBlock);
            return new CommandTypePrefabMapping {
                commandType = type,
                actionBlockPrefab = Host.BuildPrefab(type + "Block", new[] { typeof(RectTransform), typeof(Image), typeof(LCActionBlocksUIManager), paletteScript }),
                actionAnswerBlockPrefab = answerBlock };
        }
    }
}
