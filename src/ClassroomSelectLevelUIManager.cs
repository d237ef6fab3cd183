using UnityEngine;

/// <summary>
/// UI side of the ClassroomSelectLevel scene: the loading screen shown until the first mission page
/// has arrived.
/// </summary>
public class ClassroomSelectLevelUIManager : MonoBehaviour
{
    public GeneralLoadingScreen generalLoadingScreen;

    public void SetGeneralLoadingScreen(bool isShow)
    {
        generalLoadingScreen.gameObject.SetActive(isShow);
    }
}
