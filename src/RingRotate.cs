/*
 * Spins the object about its local Y axis at rotateSpeed degrees per second.
 */
using UnityEngine;

public class RingRotate : MonoBehaviour
{
    public float rotateSpeed = -15.0f;
    void Update()
    {
        transform.Rotate(0.0f, rotateSpeed * Time.deltaTime, 0.0f);
    }
}
