/*
 * Composes the camera position each frame from three parts: the origin that the subclass reports,
 * the subclass's shake offset, and an offset produced by the optional CameraMoveToMouse helper.
 * Awake records the camera, the first Fog found in the scene, the starting position and the
 * starting orthographic size. Subclasses that override Awake must call base first, because
 * originPosition is set there. Update pushes the stop flag to the helper before asking it for an
 * offset. LateUpdate then writes the sum into the transform.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public abstract class AbstractCamera : MonoBehaviour {
	[SerializeField] CameraMoveToMouse cameraMoveToMouse;

	private Log4Unity _logger = null;
	/// <summary>
	/// Last offset returned by cameraMoveToMouse; it stays zero when no helper is assigned.
	/// </summary>
	private Vector3 pluginsOffsetPos = Vector3.zero;
	private Vector3 nextPos;

	public Camera camera => this.cam;

	// External API for scripts (e.g. ChurchCamera.cs)

	public abstract Vector3 GetOriginPosition();
	public abstract Vector3 GetShakePosition();

	/// <summary>
	/// Copied into the helper's stopCalculate on every Update, so a subclass can pause the mouse
	/// offset by overriding this property.
	/// </summary>
	protected virtual bool cameraMoveToMouseStopCalculate => false;

	protected Log4Unity logger {
		get {
			// Created on first use and keyed by the concrete runtime type, so each subclass logs
			// under its own type.
			if (this._logger == null)
				this._logger = Log4Unity.GetLogger(GetType());
			return this._logger;
		}
	}

	protected Camera cam { get; private set; }
	protected Fog fog { get; private set; }

	protected Vector3 originPosition { get; private set; }
	protected float originCameraSize { get; private set; }

	protected virtual void Awake() {
		this.cam = GetComponent<Camera>();
		this.fog = FindObjectOfType<Fog>();

		// Read before any LateUpdate has run, so this is the position the object was placed at in
		// the scene.
		this.originPosition = this.transform.position;
		this.originCameraSize = this.cam.orthographicSize;
	}

	protected virtual void OnDestroy() {
		this.cam = null;
		this.cameraMoveToMouse = null;
	}

	protected virtual void Update() {
		if (this.cameraMoveToMouse != null) {
			this.cameraMoveToMouse.stopCalculate = this.cameraMoveToMouseStopCalculate;
			this.pluginsOffsetPos = this.cameraMoveToMouse.CalculatePosition(Time.deltaTime);
		}
		// Update runs before LateUpdate, so the fog centre follows the position composed in the
		// previous frame.
		if (this.fog != null)
			this.fog.SetFogCenter(this.transform.position);
	}

	void LateUpdate() {
		// This overwrites the transform every frame, so moves made to it elsewhere are lost. For
		// example, origin (0,0,-10), no shake and a helper offset of (1,0,0) place the camera at
		// (1,0,-10).
		this.transform.position = GetOriginPosition() + GetShakePosition() + this.pluginsOffsetPos;
	}
}
