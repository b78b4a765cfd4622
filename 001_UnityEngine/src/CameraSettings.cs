/*
 * Sets the camera's culling mask each time the component is enabled, in edit mode too. Once after
 * Awake, it can add a PerfectPixelCamera, set its pixels per unit, then toggle it off and on
 * across later frame ends. cam is cached in OnEnable, cleared in OnDisable, and read by the setup
 * coroutine.
 */
using System;

using System.Collections;
using UnityEngine;
using GGEZ;

[RequireComponent(typeof(Camera)), ExecuteInEditMode]
public class CameraSettings : MonoBehaviour {
	private static readonly Log4Unity logger = Log4Unity.GetLogger<CameraSettings>();
	static readonly int CULLING_MASK = LayerMaskHelper.CalcMask(ELayerMask.DEFAULT,
		ELayerMask.IGNORE_RAYCAST, ELayerMask.TRANSPARENT_FX, ELayerMask.UI);

	[SerializeField] bool pixelPerfectAtAwake;
	[SerializeField, Range(1, 100)] int pixelPerfectTexturePixelPerWorldUnit = 1;


	Camera cam;
	void OnEnable() {
		if (cam == null) {
			cam = GetComponent<Camera>();
		}
		cam.cullingMask = CULLING_MASK;
	}

	void OnDisable() {
		cam = null;
	}

	void Awake() {
		StartCoroutine(SetupCoroutine());
	}

	IEnumerator SetupCoroutine() {
		// Waiting until the end of the frame lets OnEnable, which Unity runs after Awake, fill cam
		// first. If the object is disabled by then, cam is null and the error branch logs.
		yield return new WaitForEndOfFrame();
		if (pixelPerfectAtAwake) {
			if (cam != null) {
				var pixelPerfectCamera = cam.gameObject.AddOrGetComponent<PerfectPixelCamera>();
				pixelPerfectCamera.TexturePixelsPerWorldUnit = pixelPerfectTexturePixelPerWorldUnit;
				yield return new WaitForEndOfFrame();
				pixelPerfectCamera.enabled = false;
				yield return new WaitForEndOfFrame();
				pixelPerfectCamera.enabled = true;
			} else {
				logger.Error("Awake: can't add " + TypeOf<PerfectPixelCamera>.Name + " because " + TypeOf<Camera>.Name + " is not defined");
			}
		}
	}
}
