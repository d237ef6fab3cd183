/*
 * Toggles scenes: from the VuMark question scene it loads the footprint scene, and from any other
 * active scene it loads the VuMark scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwitchScene : MonoBehaviour
{
    private const string VuMarkSceneName = "ARBoard_VumarkQuestion";
    private const string FootprintSceneName = "ARBoard_Footprint";

    public void Switch()
    {
        if (SceneManager.GetActiveScene().name == VuMarkSceneName)
        {
            SceneManager.LoadScene(FootprintSceneName);
        }
        else
        {
            SceneManager.LoadScene(VuMarkSceneName);
        }
    }
}
