/*
 * Sets the orthographic size so that one world unit spans pixelPerUnit screen pixels. It
 * recalculates only when the screen resolution differs from the last one handled. lastResolution
 * starts invalid, so the first LateUpdate always computes a size.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Camera))]
public class CameraPixelPerfect : MonoBehaviour {
	[SerializeField] CameraPixelPerfectProfile profile;

	Camera cam;
	ScreenSize lastResolution = ScreenSize.invalid;

	void Awake() {
		useGUILayout = false;
		this.cam = GetComponent<Camera>();
	}

	void LateUpdate() {
		var currentResolution = new ScreenSize(Screen.width, Screen.height);
		if (this.lastResolution == currentResolution)
			return;

		var pixelPerUnit = this.profile != null ? this.profile.pixelPerUnit : 100;
		var resolutionRatio = (float)currentResolution.width / (float)currentResolution.height;
		// The size works out to height / (2 × pixelPerUnit). For 1920×1080 at 100: 1 / 1.7778 /
		// 200 = 0.0028125, and 0.0028125 × 1920 = 5.4, which equals 1080 / 200.
		var unitsPerPixel = 1f / resolutionRatio / (pixelPerUnit * 2f);
		this.cam.orthographicSize = unitsPerPixel * currentResolution.width;
		
		// фикс - если большое разрешение, выбираем не по размеру экрана, а по количеству клеток
		if (this.profile != null && this.profile.doubleSizeResolutions.Contains(currentResolution))
			this.cam.orthographicSize *= 2;

		this.lastResolution = currentResolution;
	}
}
