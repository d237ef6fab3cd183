using System.Collections;
using Dallatix.Core;
using Dallatix.Database;
using UnityEngine;

/// <summary>
/// The controller of scene GameConfig, the first scene: applies a config set (the production set; in a
/// debug build the one remembered under FrameworkConstant.GameConfigLastTimeKey), prepares the databases,
/// initialises the API handler for the game mode, then loads the first scene of that mode.
/// </summary>
public class GameConfigSceneManager : MonoBehaviour
{
    IEnumerator Start()
    {
        GameConfigSetManager gameConfigSetManager = new GameConfigSetManager();
        GameConfigSet gameConfigSet = gameConfigSetManager.GetProductionConfigSet();
        if (Debug.isDebugBuild)
        {
            string lastTimeSetName = PlayerPrefs.GetString(FrameworkConstant.GameConfigLastTimeKey, "");
            gameConfigSet = gameConfigSetManager.GetAllConfigSets().Find(set => set.gameConfigSetName == lastTimeSetName) ?? gameConfigSet;
        }
        gameConfigSetManager.SetRuntimeGameConfig(gameConfigSet);

        DBCommonManager.InitDB();
        yield return new WaitUntil(() => DBCommonManager.GetCurrentDBStatus() != DBEnum.DBStatus.NotReady);

        APICallHandler.Instance.Init(GameConfig.GameMode);
        GameUtil.Instance.LoadScene(GameManager.GetFirstScene());
    }
}
