// The Learning Center level screen's inspector content that no code makes: the description panels' caption
// box (the caption text sits in a box of its own, which SetImageText hides when there is no caption) and the
// panels that the scene file keeps hidden until a button opens them.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class LevelScene
    {
        public static (string, string, object)[] Values() => NetScenes.InvitationValues.Concat(new (string, string, object)[] {
            ("stageDescriptionPanel", "stageImageText", (Func<Component, object>)GameScene.Caption),
            ("stageDescriptionPanelSmall", "stageImageText", (Func<Component, object>)GameScene.Caption),
            ("LearningCenterLevelManager", "cannotGetHOCCertPanel", GameScene.HiddenHolding("cannotGetHOCCertPanel", "cannotGetHoCCertPanelTitleText", "cannotGetHoCCertPanelContentText")),
            ("LearningCenterLevelManager", "canGetHOCCertPanel", GameScene.HiddenHolding("canGetHOCCertPanel", "canGetHoCCertPanelTitleText", "canGetHoCCertPanelContentText", "canGetHoCCertPanelBtnText")),
            // The Coding Party certificate panels, each with the button that closes it.
            ("LearningCenterLevelManager", "cannotGetCPCertPanel", GameScene.Make(c => {
                var panel = (GameObject)GameScene.HiddenHolding("cannotGetCPCertPanel")(c);
                GameScene.WiredButton(panel, "crossBtn", ((LearningCenterLevelManager)c).OnCPCannotGetCertPanelCrossBtnClick);
                return panel; })),
            ("LearningCenterLevelManager", "canGetCPCertPanel", GameScene.Make(c => {
                var panel = (GameObject)GameScene.HiddenHolding("canGetCPCertPanel")(c);
                GameScene.WiredButton(panel, "confirmBtn", ((LearningCenterLevelManager)c).OnCPCanGetCertPanelConfirmBtnClick);
                return panel; })),
            ("LearningCenterLevelManager", "collaborationPanel", GameScene.HiddenHolding("collaborationPanel", "startCollaborationTitleText", "startCollaborationDescriptionText")),
            ("LearningCenterLevelManager", "explorerProgramWelcomeMessageObject", GameScene.HiddenHolding("explorerProgramWelcomeMessageObject", "explorerProgramWelcomeTitleText",
                "explorerProgramWelcomeMessageText", "explorerProgramWelcomeStartBtnText", "explorerProgramWelcomeLearnMoreBtnText", "explorerProgramWelcomeClassMindURLText")),
            // The enrolment panel's fields check their info as they change, and its button enrols.
            ("LearningCenterLevelManager", "enrollCodingPartyBtn", GameScene.Make(c => {
                var ui = (LearningCenterLevelUIManager)c;
                var level = c.GetComponent<LearningCenterLevelManager>();
                ui.schoolNameField.onValueChanged.AddListener(level.OnEnrollInfoFieldValueChanged);
                ui.studentNameField.onValueChanged.AddListener(level.OnEnrollInfoFieldValueChanged);
                ui.enrollCodingPartyBtn.onClick.AddListener(level.OnEnrollCodingPartyBtnClick);
                return ui.enrollCodingPartyBtn; })),
            ("LearningCenterLevelManager", "enrollCodingPartyPanel", GameScene.HiddenHolding("enrollCodingPartyPanel", "schoolNameField", "studentNameField", "enrollCodingPartyBtn")),
        }).ToArray();

        /// <summary>Chapter panel prefab: the upsell, expiry and collaboration messages hold their texts and start hidden.</summary>
        public static readonly (string, Func<Component, object>)[] ChapterPanelPrefabValues = {
            ("getFullVersionMessage", GameScene.HiddenHolding("getFullVersionMessage", "getFullVersionMessageText")),
            ("subscriptionExpiredMessage", GameScene.HiddenHolding("subscriptionExpiredMessage", "subscriptionExpiredMessageText")),
            ("collaborationMessage", GameScene.HiddenHolding("collaborationMessage", "collaborationMessageText")) };

        /// <summary>The MERS LevelMap scene: the retry message starts hidden.</summary>
        public static (string, string, object)[] LevelMapValues() => new[] {
            CreativeSpaceScene.Hidden("ChooseLevelManager", "generalErrorMessage"),
            CreativeSpaceScene.Hidden("LevelDeveloperMode", "allLevelsList"),
            ("LevelDeveloperMode", "levelDropdown", (Func<Component, object>)(c => Options((Dropdown)c.GetType().GetField("levelDropdown").GetValue(c), "All", "1", "2"))),
            ("LevelDeveloperMode", "stageDropdown", (Func<Component, object>)(c => Options((Dropdown)c.GetType().GetField("stageDropdown").GetValue(c), "All", "0", "1", "2", "3", "4", "5", "6"))) };

        /// <summary>The developer list's filter dropdowns hold one option per entry of its level and stage lists.</summary>
        static Dropdown Options(Dropdown dropdown, params string[] labels)
        {
            dropdown.options = labels.Select(l => new Dropdown.OptionData(l)).ToList();
            return dropdown;
        }

        /// <summary>The MERS StageMap scene: each level's stage container holds its pages (one per chapter) built in
        /// the scene file, each page holding its stage buttons, hidden until SetStageValues fills them.</summary>
        public static (string, string, object)[] StageMapValues() => new (string, string, object)[] {
            ("stageDescriptionPanel", "stageImageText", (Func<Component, object>)GameScene.Caption),
            ("stageDescriptionPanelSmall", "stageImageText", (Func<Component, object>)GameScene.Caption),
            ("LevelMapManager", "levelOneStageContainer", (Func<Component, object>)(c => StageContainer(c, "levelOneStageContainer"))),
            ("LevelMapManager", "levelTwoStageContainer", (Func<Component, object>)(c => StageContainer(c, "levelTwoStageContainer"))),
            CreativeSpaceScene.Hidden("LevelMapManager", "generalErrorMessage"),
            CreativeSpaceScene.Hidden("LevelMapManager", "lockedDialog") };

        const int Pages = 4, StagesPerPage = 4;

        static object StageContainer(Component manager, string name)
        {
            var container = new GameObject(name, typeof(RectTransform));
            container.transform.SetParent(manager.transform, false);
            for (int i = 0; i < Pages; i++)
            {
                var page = new GameObject("page" + (i + 1), typeof(RectTransform));
                page.transform.SetParent(container.transform, false);
                var stages = new GameObject("stageObjectsParent", typeof(RectTransform));
                stages.transform.SetParent(page.transform, false);
                page.AddComponent<EntireStageObject>().stageObjectsParent = stages.transform;
                for (int j = 0; j < StagesPerPage; j++)
                {
                    var stage = new GameObject("stage" + (j + 1), typeof(RectTransform));
                    stage.transform.SetParent(stages.transform, false);
                    var rocket = new GameObject("rocketShip", typeof(RectTransform));
                    rocket.transform.SetParent(stage.transform, false);
                    rocket.SetActive(false);
                    var lockImage = new GameObject("lockImage", typeof(RectTransform));
                    lockImage.transform.SetParent(stage.transform, false);
                    lockImage.SetActive(false);
                    var levelStage = stage.AddComponent<LevelStageObject>();
                    levelStage.rocketShip = rocket;
                    levelStage.lockImage = lockImage;
                    stage.SetActive(false);
                }
            }
            return container;
        }
    }
}
