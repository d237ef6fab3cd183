/*
 * Applies the learning-kit scene item selection to the UI, and forwards interactability to the
 * board game mode object and visibility to the report button.
 */
using UnityEngine;
using UnityEngine.UI;

public class LearningKitSceneUIManager : MonoBehaviour
{
    public GameObject[] sceneItemObjDrawer;
    public Button[] sceneItemSelectionBtnDrawer;
    public Button iARBtn;

    [Header("ARBoardgame")]
    public ARBoardGameModeObjectManager arBGObj;


    /// <summary>
    /// Shows only the object at itemIndex and disables only its button, so the current item can't
    /// be selected again. An index outside both arrays hides every item and enables every button.
    /// </summary>
    public void ShowSceneItem(int itemIndex)
    {
        for (int i = 0; i < sceneItemObjDrawer.Length; i++)
        {
            sceneItemObjDrawer[i].SetActive(i == itemIndex);
        }

        for (int i = 0; i < sceneItemSelectionBtnDrawer.Length; i++)
        {
            sceneItemSelectionBtnDrawer[i].interactable = (i != itemIndex);
        }
    }

    public void SetARBGSelectGameBtnActive(bool isActive)
    {
        arBGObj.SetIsInteractable(isActive);
    }

    public void SetIARBtnActive(bool isActive)
    {
        iARBtn.gameObject.SetActive(isActive);
    }
}
