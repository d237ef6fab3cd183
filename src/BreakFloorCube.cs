/*
 * Hides its own object a tenth of a second after any collision begins.
 */
using UnityEngine;

public class BreakFloorCube : MonoBehaviour
{
    private void OnCollisionEnter(Collision other)
    {
        Invoke("HideCube", 0.1f);
    }

    public void HideCube()
    {
        this.gameObject.SetActive(false);
    }
}
