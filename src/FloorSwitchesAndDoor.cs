/*
 * Pairs a floor switch with a door on the map grid. Placing them marks the door's tile unwalkable,
 * and a switch hit plays the door animation and makes that tile walkable again.
 */
using UnityEngine;

public class FloorSwitchesAndDoor : MonoBehaviour
{
    public GameObject switchGameObject, TargetGameObject;
    public Animator doorAnimator;

    [System.Obsolete("This method is obsolete.")]
    public void InitObjectPosition(Vector3 switchPos, Vector3 targetPos)
    {

    }
    public void InitObjectPosition(Position switchPos, Position targetPos)
    {
        Vector3 switchVector = GameMapManagerBase.Instance.ConvertToGameBaseCoor(switchPos);
        Vector3 targetVector = GameMapManagerBase.Instance.ConvertToGameBaseCoor(targetPos);
        switchGameObject.transform.localPosition = switchVector;
        TargetGameObject.transform.localPosition = targetVector;
        GameMapManagerBase.Instance.UpdateTileWalkable(targetPos, false);
    }

    public void SwitchHit()
    {
        doorAnimator.enabled = true;
        doorAnimator.Play("Door_open", -1, 0);

        Transform tempTargetTransform = TargetGameObject.transform;
        // The grid cell is worked back from the door's local position, the same space
        // InitObjectPosition wrote it in.
        Position tempPosi = GameMapManagerBase.Instance.ConvertToGridPosition(new Vector3(tempTargetTransform.localPosition.x, tempTargetTransform.localPosition.y, tempTargetTransform.localPosition.z));
        GameMapManagerBase.Instance.UpdateTileWalkable(tempPosi, true);
    }
}
