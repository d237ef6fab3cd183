/*
 * Scrolls the main texture offset each frame by ScrollX and ScrollY times game time since startup.
 */
using UnityEngine;

public class ScrollingTexture : MonoBehaviour
{
    public float ScrollX = 0.1f;
    public float ScrollY = 0.1f;

    void Update()
    {
        float offsetX = Time.time * ScrollX;
        float offsetY = Time.time * ScrollY;
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offsetX, offsetY);
    }
}
