/*
 * Drives a collectable's visuals: turning its ball form into the crystal and, on collection,
 * showing a pickup effect and a message turned toward the perspective camera. The camera comes
 * from the map manager singleton, cast to the creative-space or stage manager by the current
 * in-game mode.
 */
using UnityEngine;

public class CollectableItem : MonoBehaviour
{
    public GameMapGeneralInfo.CollectableType collectableType;
    public GameObject crystal;
    public GameObject crystalBox;
    public Animator crystalAnimator;
    public GameObject collectEffect;
    public GameObject ballEffect;
    public GameObject crystalObject;
    public Animator getMessageAnimator;
    public GameObject getMessageObject;

    public void ChangeBallToCrystal()
    {
        crystalAnimator.Play("Crystal_Normal", -1, 0);
        ballEffect.SetActive(false);
        crystalObject.transform.localScale = new Vector3(3f, 3f, 3f);
        crystalAnimator.enabled = true;
        crystalAnimator.Play("Crystal_Normal", -1, 0);
    }

    public void CollectCrystal(bool isShowEffect)
    {
        if (isShowEffect)
            collectEffect.SetActive(true);
        // Moved to this object's parent with its world position kept, so the message no longer
        // follows this object's transform or active state.
        getMessageAnimator.transform.SetParent(gameObject.transform.parent, true);
        getMessageAnimator.enabled = true;
        RotateWordToLookAtCamera();
        getMessageObject.SetActive(true);
    }

    public void RotateWordToLookAtCamera()
    {
        Vector3 v;
        if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.CreativeSpace)
        {
            v = ((CSGameMapManager)GameMapManagerBase.Instance).perspectiveCamera.transform.position - getMessageObject.transform.position;
            // With camera (10,50,-30) and message (2,5,4): the difference (8,45,-34) flattens to
            // (0,45,0), and subtracting that from the camera gives (10,5,-30), the camera's
            // horizontal spot at the message's height; the lift below makes it (10,25,-30).
            v.x = v.z = 0;
            v = ((CSGameMapManager)GameMapManagerBase.Instance).perspectiveCamera.transform.position - v;
        }
        else
        {
            v = ((LCStageMapManager)GameMapManagerBase.Instance).perspectiveCamera.transform.position - getMessageObject.transform.position;
            v.x = v.z = 0;
            v = ((LCStageMapManager)GameMapManagerBase.Instance).perspectiveCamera.transform.position - v;
        }

        v = new Vector3(v.x, v.y + 20, v.z);
        getMessageObject.transform.LookAt(v);
        // LookAt aims the forward axis at that point; the half turn then points it away from the
        // camera.
        getMessageObject.transform.Rotate(0, 180f, 0f);
    }
}
