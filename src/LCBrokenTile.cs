using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LCBrokenTile : MonoBehaviour
{
    public GameObject[] dangerFloors;
    bool isBroken = false;

    /// <summary>
    /// A call made while commands aren't running is ignored and leaves the tile to break later.
    /// </summary>
    public void BreakFloor()
    {
        if (isBroken)
        {
            return;
        }

        print("break floor");

        if (CodingGameManagerBase.Instance.GetIsRunningInControlPlayersCommands() == false)
        {
            return;
        }
        isBroken = true;

        //Broken floor blocks the tile, so update the tile as not walkable
        GameMapManagerBase.Instance.UpdateTileWalkable(GameMapManagerBase.Instance.GetGameObjectGridPosition(transform.parent.gameObject), false);
        StartCoroutine(BreakAnimation());
    }

    IEnumerator BreakAnimation()
    {
        int num = dangerFloors.Length;
        // Pieces are released from the last to the first, 0.02 s apart, and each one must have a
        // Rigidbody.
        for (int i = num-1; i > -1; i--)
        {
            GameObject target = dangerFloors[i];
            target.GetComponent<Rigidbody>().isKinematic = false;
            yield return new WaitForSeconds(0.02f);
        }
        // Waits 3 s after the last piece is released, then destroys every piece.
        yield return new WaitForSeconds(3);
        foreach (GameObject obj in dangerFloors)
        {
            Destroy(obj);
        }
    }

}
