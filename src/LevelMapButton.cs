/*
 * Starts a single-player game for the planet named by this button's label, storing the choice on
 * AccountManager before loading the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelMapButton : MonoBehaviour
{
    public Text levelMapName;

    public void GoToGame()
    {
        AccountManager.instance.ChosenPlanetName = levelMapName.text;

        GameDataCtx.isSinglePlayer = true;
        AccountManager.instance.PlayerNumber = 0;
        GameManager.LoadGameScene(GameDataCtx.InGameGameMode.Single);
    }
}
