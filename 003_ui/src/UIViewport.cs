using UnityEngine;

/// <summary>
/// Fits this camera's viewport rectangle and orthographic size to the screen area between two transforms
/// as seen by the source camera.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    /// <summary>
    /// Source camera for which this viewport will work.
    /// </summary>
    public Camera sourceCamera;

    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;

    Camera mCam;

    void Start ()
    {
        mCam = camera;

        if (sourceCamera == null)
        {
            // With no source camera assigned, the main camera is used instead.
            sourceCamera = Camera.main;
        }
    }

    void LateUpdate ()
    {
        if (topLeft != null && bottomRight != null)
        {
            // Screen y grows upward, so bottomRight gives the rect's y. Example: on a 1000x500
            // screen, tl (100,400) and br (300,100) give the rect x 0.1, y 0.2, w 0.2, h 0.6.
            var tl = sourceCamera.WorldToScreenPoint(topLeft.position);
            var br = sourceCamera.WorldToScreenPoint(bottomRight.position);

            // Calculate the new Rect
            var rect = new Rect(
                tl.x / Screen.width,
                br.y / Screen.height,
                (br.x - tl.x) / Screen.width,
                (tl.y - br.y) / Screen.height);

            // Scaling by the height fraction keeps world units per pixel the same as a full-screen
            // camera of fullSize, e.g. 1 * 0.6 = 0.6.
            var size = fullSize * rect.height;

            // Assign the rect there is a noticeable difference
            if (rect != mCam.rect) mCam.rect = rect;

            // Update the orthographic size as well
            if (mCam.orthographicSize != size) mCam.orthographicSize = size;
        }
    }
}
