/*
 * Fits this camera's viewport to the screen area between two world-space markers, as seen by a
 * source camera that defaults to the main camera. It runs in edit mode too and disables the camera
 * while topLeft is inactive.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UIViewport: MonoBehaviour {
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	private Camera mCam;

	void Start () {
		mCam = GetComponent<Camera>();

		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate () {
		if ( topLeft != null && bottomRight != null ) {
			if ( topLeft.gameObject.activeInHierarchy ) {
				Vector3 tl = sourceCamera.WorldToScreenPoint( topLeft.position);
				Vector3 br = sourceCamera.WorldToScreenPoint (bottomRight.position );

				// Screen pixels become 0–1 viewport values; corners (100,500) and (300,200) on a
				// 1000×1000 screen give x 0.1, y 0.2, width 0.2, height 0.3 and orthographic size
				// 0.3×fullSize.
				Rect rect = new Rect (tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
				float size = fullSize * rect.height;

				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != size) mCam.orthographicSize = size;

				mCam.enabled = true;
			}
			else {
				mCam.enabled = false;
			}
		}
	}
}
