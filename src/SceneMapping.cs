/*
 * Translates between the Scene enum and Unity scene names, and tells whether a scene is a game
 * scene or comes from an asset bundle. GetSceneName reads SceneNameDict and falls back to the enum
 * name. GetSceneBySceneName scans the same dictionary and returns Undefined when no name matches.
 * The asset bundle list and name dictionary are empty, so every scene reports false and a null
 * bundle name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneMapping {
    /// <summary>
    /// The mapping between Scene enum and actual Unity scene name.
    /// Used for customised naming.
    /// </summary>
    private static readonly Dictionary<Scene, string> SceneNameDict = new Dictionary<Scene, string>() {
        { Scene.GameConfig, "GameConfig" },
        { Scene.VerifyAppData, "VerifyAppData" },
        { Scene.LearningCenterLevel, "LearningCenterLevel" },
        { Scene.InAppReport, "InAppReport" },
		{ Scene.ARBoardGame, "ARBoardGame_Game1Only" },
        { Scene.LearningKit, "LearningKit" },
        { Scene.CollaborativeClassroom, "CollaborativeClassroom"},
        { Scene.Login, "Login" },
        { Scene.LevelMap, "LevelMap"},
        { Scene.StageMap, "StageMap"},
        { Scene.Classroom, "Classroom"},
		{ Scene.ClassroomSelectLevel, "ClassroomSelectLevel" },
		{ Scene.InteractiveLessons, "InteractiveLessons" },
        { Scene.CreativeSpace, "CreativeSpace"},
        { Scene.ARGameMode_Single_Vuforia, "ARGameMode_Single_Vuforia" },
        { Scene.ARGameMode_Single_ARKit, "ARGameMode_Single_ARKit" },
        { Scene.ARGameMode_Single_WebGL, "ARGameMode_Single_WebGL" },
        { Scene.ARGameMode_Collaboration, "ARGameMode_Collaboration" },
		{ Scene.ARGameMode_Single_InteractiveLesson, "ARGameMode_Single_InteractiveLesson" },
		{ Scene.ARGameMode_Collaboration_Classroom, "ARGameMode_ClassroomCollab" },
		{ Scene.ARGameMode_CreativeSpace, "ARGameMode_CreativeSpace" }
    };

    /// <summary>
    /// The scenes which assets are loaded from asset bundle
    /// </summary>
    private static readonly List<Scene> SceneFromAssetBundleList = new List<Scene>() {
    };

    /// <summary>
    /// Maps a scene to its asset bundle name; GetAssetBundleName returns null for any scene not
    /// listed.
    /// </summary>
    private static readonly Dictionary<Scene, string> SceneAssetBundleNameDict = new Dictionary<Scene, string>() {
    };

    /// <summary>
    /// The scenes CheckIsGameScene treats as game scenes: the seven AR game mode scenes.
    /// </summary>
    private static readonly List<SceneMapping.Scene> GameSceneList = new List<Scene>() {
        Scene.ARGameMode_Single_Vuforia, Scene.ARGameMode_Single_ARKit, Scene.ARGameMode_Single_WebGL, Scene.ARGameMode_Collaboration,
		Scene.ARGameMode_Single_InteractiveLesson, Scene.ARGameMode_Collaboration_Classroom , Scene.ARGameMode_CreativeSpace
    };

    /// <summary>
    /// Values are explicit, so lookups depend on them rather than on declaration order. Two members
    /// map to scene names that differ from the enum names: ARBoardGame and
    /// ARGameMode_Collaboration_Classroom.
    /// </summary>
    public enum Scene {
        Undefined                       = 0,
        GameConfig                      = 1,
        VerifyAppData                   = 2,
        LearningCenterLevel             = 3,
        InAppReport                     = 4,
        ARBoardGame                     = 5,
        LearningKit                     = 6,
        CollaborativeClassroom          = 7,
        Login                           = 8,
        LevelMap                        = 9,
        StageMap                        = 10,
        Classroom                       = 11,
        ClassroomSelectLevel            = 12,
        InteractiveLessons              = 13,
        CreativeSpace                   = 14,
        ARGameMode_Single_Vuforia       = 15,
        ARGameMode_Single_ARKit         = 16,
        ARGameMode_Single_WebGL         = 17,
        ARGameMode_Collaboration        = 18,
        ARGameMode_Single_InteractiveLesson = 19,
        ARGameMode_Collaboration_Classroom = 20,
		ARGameMode_CreativeSpace = 21,
        // Other names of existing scenes: the classroom (intranet) entry and the app's main menu.
        CodingClassroom = CollaborativeClassroom,
        /// <summary>
        /// Each alias shares its target's value, so GetSceneName(CodingClassroom) returns
        /// "CollaborativeClassroom".
        /// </summary>
        GraphicalCodingLearningApp = VerifyAppData
    }

    /// <summary>
    /// For example, ARGameMode_Collaboration_Classroom gives "ARGameMode_ClassroomCollab", and
    /// Undefined, which is not in the dictionary, gives "Undefined".
    /// </summary>
    public static string GetSceneName(Scene scene) {
        if (SceneNameDict.ContainsKey(scene)) {
            return SceneNameDict[scene];
        }
        else {
            return scene.ToString();
        }
    }

    /// <summary>
    /// Matches against the mapped names, not the enum names: "ARBoardGame_Game1Only" gives
    /// ARBoardGame, but "ARBoardGame" gives Undefined.
    /// </summary>
    public static Scene GetSceneBySceneName(string sceneName) {
        foreach (KeyValuePair<Scene, string> pair in SceneNameDict) {
            if (pair.Value == sceneName) {
                return pair.Key;
            }
        }

        return Scene.Undefined;
    }

    public static bool GetIsFromAssetBundle(Scene scene) {
        return SceneFromAssetBundleList.Contains(scene);
    }

    public static string GetAssetBundleName(Scene scene) {
        if (SceneAssetBundleNameDict.ContainsKey(scene)) {
            return SceneAssetBundleNameDict[scene];
        }
        else {
            return null;
        }
    }

    public static bool CheckIsGameScene(Scene scene) {
        return GameSceneList.Contains(scene);
    }
}
