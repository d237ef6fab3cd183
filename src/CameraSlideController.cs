using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Attach to Input panel only
/// Some of the levels we have the camera rotate in the sanbox
/// </summary>
public class CameraSlideController : MonoBehaviour, IDragHandler
{
    public void OnDrag(PointerEventData eventData)
    {
        // Horizontal drag in pixels is scaled by 0.25, e.g. a 40 pixel drag rotates by 10.
        CodingGameSceneManagerBase.Instance.RotateCamera(eventData.delta.x * 0.25f);
    }
}
