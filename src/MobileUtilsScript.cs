/*
 * Shows a frame rate in the top-right corner, refreshed about every 0.3 seconds. The endless FPS
 * coroutine counts frames over each wait and divides by the real time that passed; e.g. 18 frames
 * in 0.3 s gives 60.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MobileUtilsScript : MonoBehaviour
{
    int FramesPerSec;
    private float frequency = 0.3F;
    string fps;

    void Start()
    {
        StartCoroutine(FPS());
    }

    IEnumerator FPS()
    {
        for (;;)
        {
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;
            fps = string.Format("FPS: {0}", Mathf.RoundToInt(frameCount / timeSpan));
        }
    }

    void OnGUI()
    {
        GUI.Label(new Rect(Screen.width - 100,10,150,20), fps);
    }
}
