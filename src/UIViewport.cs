/*
 * Renders this camera into a screen rectangle bounded by two UI anchor transforms, so a separate
 * scene can appear inside a panel. Each LateUpdate it projects the anchors through sourceCamera,
 * which defaults to Camera.main, and turns the camera off while the top-left anchor is inactive.
 */
using UnityEngine;

/// <summary>
/// This script makes it possible to display a part of a different scene within some UI panel. This trick is often used to display inventory models, the scene behind the main menu, etc.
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

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			if (topLeft.gameObject.activeInHierarchy)
			{
				Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

				// Screen points are divided by screen size to get viewport fractions. For example,
				// on a 1000x800 screen, tl (100,500) and br (300,200) give x 0.1, y 0.25, width
				// 0.2 and height 0.375.
				Rect rect = new Rect(tl.x/Screen.width, br.y/Screen.height, (br.x-tl.x)/Screen.width, (tl.y-br.y)/Screen.height);
				float size = fullSize * rect.height;

				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != size) mCam.orthographicSize = size;
				mCam.enabled = true;
			}
			else
			{
				mCam.enabled = false;
			}
		}
	}
}
