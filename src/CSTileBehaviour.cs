/*
 * A map tile that holds at most one placed object and moves its brick while a non-crystal object
 * sits on it. Start records the brick's original local position and computes the placed position
 * by subtracting placedObjBrickDeltaPos. TryPlaceAdditionalObject reparents the object under
 * additionalPlacingTrans and resets its transform; RemoveAdditionalObject clears the slot and
 * restores the brick.
 */
using UnityEngine;

public class CSTileBehaviour : MonoBehaviour
{
    private CSAdditionalObjectBehaviour addtionalObj;

    private Vector3 originalBrickScale;
    private Vector3 originalBrickPos;

    public Transform additionalPlacingTrans;
    public Transform brickTransform;
    public Vector3 placedObjBrickDeltaPos;
    /// <summary>
    /// For example, a brick at (0, 0.5, 0) with a delta of (0, 0.2, 0) gives (0, 0.3, 0).
    /// </summary>
    private Vector3 placedObjBrickPos;


    void Start()
    {
        originalBrickScale = brickTransform.localScale;
        originalBrickPos = brickTransform.localPosition;

        placedObjBrickPos = brickTransform.localPosition - placedObjBrickDeltaPos;
    }


    public bool TryPlaceAdditionalObject(CSAdditionalObjectBehaviour tryPlacingObj)
    {
        // An occupied tile rejects the new object and leaves it unchanged.
        if (addtionalObj)
        {
            Debug.LogWarning("Already object placed at destinated position");
            return false;
        }
        tryPlacingObj.transform.SetParent(additionalPlacingTrans);
        tryPlacingObj.transform.localScale = Vector3.one;
        tryPlacingObj.transform.localPosition = Vector3.zero;
        tryPlacingObj.transform.localRotation = Quaternion.identity;
        tryPlacingObj.gameObject.SetActive(true);
        tryPlacingObj.SetParentTile(this);
        addtionalObj = tryPlacingObj;
        // Crystals leave the brick where it is.
        if(tryPlacingObj.objType != CreativeSpaceMapCreationManager.Type.Crystal)
        {
            ChangeBrickForPlaceAdditionalObj(true);
        }
        return true;
    }

    public void RemoveAdditionalObject()
    {
        addtionalObj = null;
        // The brick is restored even if the removed object was a crystal, which had not moved it.
        ChangeBrickForPlaceAdditionalObj(false);
    }

    public CreativeSpaceMapCreationManager.Type GetPlacedAdditionalType()
    {
        if (addtionalObj)
        {
            return addtionalObj.objType;
        }

        // None marks an empty tile.
        return CreativeSpaceMapCreationManager.Type.None;
    }

    public CSAdditionalObjectBehaviour GetPlacedAdditionalObject()
    {
        return addtionalObj;
    }


    public void ChangeBrickForPlaceAdditionalObj(bool isPlacingObj)
    {
        if(isPlacingObj)
        {
            brickTransform.localPosition = placedObjBrickPos;
            return;
        }
        brickTransform.localPosition = originalBrickPos;
    }


}
