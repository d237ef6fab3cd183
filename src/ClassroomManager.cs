using UnityEngine;

/// <summary>
/// Scene manager of the Classroom scene (the classroom menu). Its panels reach the scene's loading
/// screen through it.
/// </summary>
public class ClassroomManager : MonoBehaviour
{
    public GeneralLoadingScreen loadingScreen;
}
