using UnityEngine;
using Dallatix.Core;

/// <summary>
/// Scene manager of the Classroom scene (the classroom menu). Its panels reach the scene's loading
/// screen through it.
/// </summary>
public class ClassroomManager : MonoBehaviour
{
    public GeneralLoadingScreen loadingScreen;
    public ClassroomCollabQuestionSelectionPanelManager collabQuestionSelectionPanel;

    /// <summary>
    /// The lesson menu button: the textbooks (InteractiveLessons), which return here on quit.
    /// </summary>
    public void OnLessonBtnClick()
    {
        Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.InteractiveLessons);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    /// <summary>
    /// The collaboration menu button: the panel that picks the players and difficulty of a
    /// shared-screen round (it closes itself).
    /// </summary>
    public void OnCollaborationBtnClick()
    {
        collabQuestionSelectionPanel.gameObject.SetActive(true);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    /// <summary>
    /// The creative-space menu button: the mission list, where missions are made and played.
    /// </summary>
    public void OnCreativeSpaceBtnClick()
    {
        Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.ClassroomSelectLevel);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
}
