/*
 * Exposes the scene's lesson manager through a static Instance set in Awake, and returns to the
 * classroom scene on quit.
 */
using Dallatix.Core;
using UnityEngine;

public class InteractiveLessonsManager : MonoBehaviour
{
    public static InteractiveLessonsManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void OnQuitBtnClick()
    {
        Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.Classroom);

        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
}
