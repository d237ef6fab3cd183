/*
 * One entry in the developer level list: SetButtonData stores a question id and shows its name,
 * and GoToGame starts that question in developer mode behind the loading screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelDeveloperButton : MonoBehaviour
{
    public int questionId = 0;
    public Text questionName;

    public void SetButtonData(int _questionId, string name)
    {
        questionId = _questionId;
        questionName.text = name;
    }

    public void GoToGame()
    {
        GameDataCtx.isSinglePlayer = true;
        // Ids above 150 clear the single-player flag; 150 itself stays single-player.
        if(this.questionId > 150)
        {
            GameDataCtx.isSinglePlayer = false;
        }
        AccountManager.Instance.ChosenStageId = questionId;
        AccountManager.Instance.ChosenStageNum = 0;
        GeneralLoadingScreen.instance.ShowLoadingScreen();

        GameDataCtx.isDeveloperMode = true;
        GameManager.LoadGameScene(GameDataCtx.InGameGameMode.Single);
    }
}
