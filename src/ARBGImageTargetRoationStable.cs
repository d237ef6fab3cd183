using UnityEngine;

/// <summary>
/// Puts the local rotation back to identity every frame so the child keeps the parent's orientation
/// on the tracked image.
/// </summary>
public class ARBGImageTargetRoationStable : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        transform.localRotation = Quaternion.Euler(Vector3.zero);
    }
}
