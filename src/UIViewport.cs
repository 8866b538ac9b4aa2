/*
 * Fits this camera's viewport between the on-screen positions of two transforms as seen by a
 * source camera, and turns it off while topLeft is inactive. With a 1000x800 screen, topLeft at
 * (100,700) and bottomRight at (500,300), the rect becomes (0.1, 0.375, 0.4, 0.5), and with
 * fullSize 1 the orthographic size becomes 0.5.
 */
using UnityEngine;

/// <summary>
/// A camera that is able to adjust its rect based on the relationship between two objects.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	private Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		// With no source camera assigned, Camera.main is used.
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{

            if (topLeft.gameObject.activeInHierarchy)
            {
                Vector3 the_sc = sourceCamera.WorldToScreenPoint(topLeft.position);
                Vector3 the_dm = sourceCamera.WorldToScreenPoint(bottomRight.position);
                Rect rect = new Rect(
                    the_sc.x / Screen.width,
                    the_dm.y / Screen.height,
                    (the_dm.x - the_sc.x) / Screen.width,
                    (the_sc.y - the_dm.y) / Screen.height);
                // Orthographic size is scaled by the rect's height fraction, so content keeps its
                // on-screen scale while the viewport shrinks.
                float os = fullSize * rect.height;
                // Properties are written only when they differ, which avoids needless camera
                // updates each frame.
                if (rect != mCam.rect) mCam.rect = rect;
                if (mCam.orthographicSize != os) mCam.orthographicSize = os;
                mCam.enabled = true;
            }
            else
            {
                mCam.enabled = false;
            }
		}
        
	}
}
