using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>Steps the creative-space tests share: from the classroom menu to the mission editor, pieces
    /// added by their buttons, a mission checked and sent, and a sent mission opened for play.</summary>
    static class CreativeSpaceSteps
    {
        public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        /// <summary>Classroom menu, its creative-space button, then the mission list's create button.</summary>
        public static CreativeSpaceMapCreationManager ToEditor()
        {
            TestHost.Fresh();
            TestHost.Boot("Classroom Local", "Classroom");
            Find<ClassroomManager>().OnCreativeSpaceBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "ClassroomSelectLevel"));
            Find<ClassroomSelectLevelManager>().OnCreateMissionBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "CreativeSpace"));
            Wait(0.2);
            Find<CreativeSpaceSceneManager>().OnBuildYourMissionStaetBtnClick();
            return Find<CreativeSpaceMapCreationManager>();
        }

        public static CSAdditionalButton Button(CreativeSpaceMapCreationManager.Type type) =>
            Find<CreativeSpaceMapCreationManager>().typeAdditionalBtnPairList.First(p => p.type == type).button;

        /// <summary>A piece by its button's own Button (the next free visible tile), then confirmed.</summary>
        public static void Add(CreativeSpaceMapCreationManager.Type type, bool confirm = true)
        {
            Button(type).selfButton.onClick.Invoke();
            Wait(0.05);
            if (confirm && Find<CreativeSpaceMapCreationManager>().GetIsAdditionalObjectSelected())
                Find<CSRelocationControlButtonManager>().OnConfirmBtnClick();
            Wait(0.05);
        }

        /// <summary>The verify button, then frames until the check has answered (panel or message).</summary>
        public static void Check()
        {
            var ui = Find<CSMapEditingSceneUIManager>();
            Find<CreativeSpaceMapCreationManager>().OnCreateFinishBtnClick();
            Assert.True(TestHost.RunUntil(() => ui.invalidSetupOverlayObj.activeSelf || Find<CSMapCreatorInfoInputPanelManager>() != null, 10));
        }

        /// <summary>Start (5,5) turned right, a crystal (or trap) at (6,5), goal (7,5): the mission the start run makes.</summary>
        public static void BuildLineMission(CreativeSpaceMapCreationManager.Type middle = CreativeSpaceMapCreationManager.Type.Crystal)
        {
            Button(CreativeSpaceMapCreationManager.Type.StartPoint).selfButton.onClick.Invoke();
            Wait(0.05);
            Find<CSRelocationControlButtonManager>().OnRightRotateBtnClick();
            Find<CSRelocationControlButtonManager>().OnConfirmBtnClick();
            Add(middle);
            Add(CreativeSpaceMapCreationManager.Type.EndPoint);
        }

        /// <summary>A map as the editor's data builds it: start (0,0) facing right, goal (4,0), crystals at (1,0)
        /// and (2,0), a trap at (3,0).</summary>
        public static SimpleJSON.JSONNode LineMapJson(params CommandDetails.CommandActions[] solution)
        {
            var tiles = new System.Collections.Generic.Dictionary<Position, GameMapGeneralInfo.TileTypeV2> {
                [new Position(0, 0)] = GameMapGeneralInfo.TileTypeV2.Normal, [new Position(1, 0)] = GameMapGeneralInfo.TileTypeV2.Normal,
                [new Position(2, 0)] = GameMapGeneralInfo.TileTypeV2.Normal, [new Position(3, 0)] = GameMapGeneralInfo.TileTypeV2.Obstacle };
            var players = new System.Collections.Generic.List<LCMapDataInfo.MapInfoPlayer> {
                new LCMapDataInfo.MapInfoPlayer(new GameMapGeneralInfo.PlayerPositionAndDirection(new Position(0, 0), GameMapGeneralInfo.Direction.Right), new Position(4, 0), 1) };
            var crystals = new System.Collections.Generic.Dictionary<Position, GameMapGeneralInfo.CollectableType> {
                [new Position(1, 0)] = GameMapGeneralInfo.CollectableType.GoodCrystal, [new Position(2, 0)] = GameMapGeneralInfo.CollectableType.GoodCrystal };
            var info = new LCMapDataInfo(tiles, players, null, null, crystals, null, -1, null, false, 2, "");
            return LCMapDataInfo.GetJSONFromMapDataInfo(info, solution.ToList());
        }

        /// <summary>The open popups' buttons labelled with that language key (the newest popup last).</summary>
        public static UnityEngine.UI.Button[] PopupButtons(string key) =>
            Object.FindObjectsOfType<LCGeneralAlertPopupViewController>().SelectMany(p => p.GetComponentsInChildren<UnityEngine.UI.Button>())
                .Where(b => b.GetComponentInChildren<UnityEngine.UI.Text>()?.text == Singleton<LanguageManager>.Instance.GetWord(key)).ToArray();

        /// <summary>The detail panel's QR image read back with ZXing.</summary>
        public static string DecodeQR(CreativeSpaceQuestionDetailPanelManager panel) => Start.Commands.Scan(panel.uiManager.qrCodeRawImg.gameObject);

        public static void TypeInto(UnityEngine.UI.InputField field, string text)
        {
            field.ActivateInputField();
            field.text = "";
            foreach (var c in text) field.Append(c.ToString());
            field.DeactivateInputField();
        }

        /// <summary>Name and email typed into the creator panel, then its create button; the mission id.</summary>
        public static string Submit(string name, string email)
        {
            var panel = Find<CSMapCreatorInfoInputPanelManager>();
            TypeInto(panel.uiManager.nameInputField, name);
            TypeInto(panel.uiManager.emailInputField, email);
            panel.OnCreateBtnClick();
            var detail = Object.FindObjectOfType<CreativeSpaceQuestionDetailPanelManager>(true);
            Assert.True(TestHost.RunUntil(() => detail.gameObject.activeSelf, 10), "detail panel after create");
            return CreativeSpaceSteps.Details(detail).uniqueId;
        }

        public static CSQuestionDetails Details(CreativeSpaceQuestionDetailPanelManager panel) =>
            (CSQuestionDetails)typeof(CreativeSpaceQuestionDetailPanelManager).GetField("showingQuestionDetails",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(panel);

        /// <summary>The editor's mission made and sent, then played from its detail panel.</summary>
        public static CSCodingGameManager ToGame(CreativeSpaceMapCreationManager.Type middle = CreativeSpaceMapCreationManager.Type.Crystal)
        {
            ToEditor();
            BuildLineMission(middle);
            Check();
            Submit("Anna", "");
            Object.FindObjectOfType<CreativeSpaceQuestionDetailPanelManager>().OnPlayBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "ARGameMode_CreativeSpace", 10), "game scene");
            var game = Find<CSCodingGameManager>();
            Assert.True(TestHost.RunUntil(() => game.GetCurrentInUseCommandManager() != null, 10), "game ready");
            Wait(0.3);
            return game;
        }
    }
}
