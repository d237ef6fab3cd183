/*
 * Gives the assigned camera an off-centre perspective projection of unchanged size, shifted by
 * xOffset and yOffset, also in edit mode. Awake measures the near-plane window from a freshly
 * reset default matrix; LateUpdate recentres that window each frame and writes a new matrix built
 * by PerspectiveOffCenter.
 */
using UnityEngine;
[ExecuteInEditMode]
public class CameraProjectionMatrix : MonoBehaviour {
    public float xOffset = -0.045f;
    public Camera perspectiveCamera;
    public float yOffset;
    float w, h;
    float left, right, bottom, top;

    void Awake()
    {
        // Reset first so the size comes from the default matrix; since m00 is 2·near/width, near
        // 0.3 and m00 1.5 give width 0.4.
        perspectiveCamera.ResetProjectionMatrix();
        Matrix4x4 p = perspectiveCamera.projectionMatrix;
        this.w = 2 * perspectiveCamera.nearClipPlane / p.m00;
        this.h = 2 * perspectiveCamera.nearClipPlane / p.m11;
    }

    void LateUpdate()
    {
        // With w 0.4 and xOffset -0.045, left is -0.155 and right 0.245, so a negative offset
        // moves the window right.
        left = -w / 2 - this.xOffset;
        right = left + w;
        bottom = -h / 2 - this.yOffset;
        top = bottom + h;
        Camera camera = perspectiveCamera;
        Matrix4x4 projectionMatrix = PerspectiveOffCenter(left, right, bottom, top, camera.nearClipPlane, camera.farClipPlane);
        camera.projectionMatrix = projectionMatrix;
    }

    private static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
    {
        float w = 2 * near / (right - left);
        float h = 2 * near / (top - bottom);

        float a = (right + left) / (right - left);
        float b = (top + bottom) / (top - bottom);
        float c = -(far + near) / (far - near);
        float d = -(2 * far * near) / (far - near);
        float e = -1;

        Matrix4x4 projMatrix = new Matrix4x4();

        projMatrix[0, 0] = w;
        projMatrix[0, 1] = 0;
        projMatrix[0, 2] = a;
        projMatrix[0, 3] = 0;

        projMatrix[1, 0] = 0;
        projMatrix[1, 1] = h;
        projMatrix[1, 2] = b;
        projMatrix[1, 3] = 0;

        projMatrix[2, 0] = 0;
        projMatrix[2, 1] = 0;
        projMatrix[2, 2] = c;
        projMatrix[2, 3] = d;

        projMatrix[3, 0] = 0;
        projMatrix[3, 1] = 0;
        projMatrix[3, 2] = e;
        projMatrix[3, 3] = 0;

        return projMatrix;
    }
}
