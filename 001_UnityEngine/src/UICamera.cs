using UnityEngine;

/// <summary> Marks the camera the UI canvases render with; none means the windows draw as screen overlays. </summary>
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	private static UICamera instance = null;

	private Camera cachedCamera;

	private void Awake()
	{
		instance = this;
		cachedCamera = GetComponent<Camera>();
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public static Camera GetCamera()
	{
		return instance != null ? instance.cachedCamera : null;
	}
}
