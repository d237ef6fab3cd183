/*
 * Billboard that in LateUpdate turns the object to face against the forward vector of the assigned
 * camera object, or of Camera.main when none is assigned.
 */
using UnityEngine;

public class CameraLookAt : MonoBehaviour
{
    public GameObject targetCameraGO;
    private Transform targetTF;

    // Use this for initialization
    void Start()
    {
        if (targetCameraGO)
        {
            targetTF = targetCameraGO.transform;
            return;
        }

        targetTF = Camera.main.transform;
    }

    void LateUpdate()
    {
        transform.rotation = Quaternion.LookRotation(-targetTF.forward);
    }
}
