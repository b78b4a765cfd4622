/*
 * Moves an orthographic camera over a roguelike map and keeps it inside the current room bounds.
 * Update turns hovering at a screen edge or dragging with the right button into a target position.
 * LateUpdate replaces that target with the party's position when mouse scrolling is off, clamps it
 * to the bounds and writes it to the transform. Move runs a coroutine that glides the same target
 * to a point; while it runs canInteract is false, so neither input nor party-following touches the
 * target. Room bounds and the first position arrive through RogueLikeController.onRoomsCreated.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class RogueLikeCamera : MonoBehaviour {
	private static readonly Log4Unity logger = Log4Unity.GetLogger<RogueLikeCamera>();
	/// <summary>
	/// Set in Awake to the most recent instance; the static Move uses it and does nothing while it
	/// is null.
	/// </summary>
	public static RogueLikeCamera instance = null;

	[SerializeField] private bool isScrollEnabled = false;
	[SerializeField] private CameraPixelPerfectProfile pixelPerfectProfile;
	[SerializeField, Range(0, 100)] private int scrollPixelsPercent100 = 10;
	[SerializeField] private float minScrollingSpeed = 0.1f;
	[SerializeField] private float maxScrollingSpeed = 1f;
	[SerializeField] private float maxScrollingTime = 1f;
	private Camera cam;
	private Fog fog;
	private float scrollingTime;
	private bool isInitialized = false;
	private Vector2 lastMousePosition;
	/// <summary>
	/// Area the camera is clamped to; replaced on every onRoomsCreated.
	/// </summary>
	private Bounds scrollingBounds = default(Bounds);
	/// <summary>
	/// Target position shared by Update, LateUpdate and the move coroutine; only LateUpdate copies
	/// it to the transform.
	/// </summary>
	private Vector3 newCameraPosition;
	private Coroutine coroutine;
	[SerializeField] private float automoveSpeed = 20;

	public float MinScrollingSpeed { get { return minScrollingSpeed; } }
	public float MaxScrollingSpeed { get { return maxScrollingSpeed; } }
	public new Camera camera { get { return cam; } }
	public bool canInteract { get { return coroutine == null; } }

	void Awake() {
		cam = GetComponent<Camera>();
		fog = FindObjectOfType<Fog>();
		lastMousePosition = Input.mousePosition;
		newCameraPosition = transform.position;
		instance = this;
		RogueLikeController.onRoomsCreated += OnRoomsCreated;
	}

	void OnDestroy() {
		RogueLikeController.onRoomsCreated -= OnRoomsCreated;
	}

	void Update() {
		// The fog centre tracks the party when one exists, otherwise the camera, even while a move
		// coroutine runs.
		if (fog != null) {
			CharacterInMap partyInMap = RogueLikeController.PartyInMap;
			if (partyInMap != null) {
				fog.SetFogCenter(partyInMap.transform.position);
			}
			else {
				fog.SetFogCenter(transform.position);
			}
		}
		Vector2 screenMouse = UniversalInput.mousePosition;
		if (canInteract && RogueLikeController.CanInteract(false)) {
			bool canScroll = isScrollEnabled || RogueLikeController.CheatEnableCameraControlByMouse;
			if (canScroll) {
				Vector3 dir = Vector3.zero;
				bool isHoldingRightMouseButton = Input.GetMouseButton(1);
				if (isHoldingRightMouseButton) {
					float h = Input.GetAxisRaw("Mouse X");
					float v = Input.GetAxisRaw("Mouse Y");
					// Negating the mouse delta makes the map follow the drag.
					dir = -1f * new Vector3(h, v, 0);
				}
				else {
					// Edge zone width: a 1920-pixel screen at 10 percent gives 192, so the
					// leftmost and rightmost 192 pixels scroll; corners add both directions.
					int scrollPixelsX = Mathf.RoundToInt(Screen.width * scrollPixelsPercent100 * 0.01f);
					int scrollPixelsY = Mathf.RoundToInt(Screen.height * scrollPixelsPercent100 * 0.01f);
					if (screenMouse.y >= 0 && screenMouse.y <= Screen.height) {
						if (screenMouse.x >= 0 && screenMouse.x <= scrollPixelsX) {
							dir += Vector3.left;
						}
						else if (screenMouse.x >= Screen.width - scrollPixelsX && screenMouse.x <= Screen.width) {
							dir += Vector3.right;
						}
					}
					if (screenMouse.x >= 0 && screenMouse.x <= Screen.width) {
						if (screenMouse.y >= 0 && screenMouse.y <= scrollPixelsY) {
							dir += Vector3.down;
						}
						else if (screenMouse.y >= Screen.height - scrollPixelsY && screenMouse.y <= Screen.height) {
							dir += Vector3.up;
						}
					}
				}
				if (dir != Vector3.zero) {
					if (!isHoldingRightMouseButton) {
						scrollingTime += Time.deltaTime;
					}
					else {
						// Dragging uses a fixed speed halfway between min and max instead of
						// accelerating.
						scrollingTime = 0.5f * maxScrollingTime;
					}
				}
				else {
					scrollingTime = 0;
				}
				float scrollingSpeed = 0;
				// Mathf.Lerp clamps its factor, so speed rises from min to max over
				// maxScrollingTime seconds of edge hovering and then stays at max; a zero time
				// leaves speed at 0.
				if (maxScrollingTime != 0) {
					scrollingSpeed = Mathf.Lerp(minScrollingSpeed, maxScrollingSpeed, scrollingTime / maxScrollingTime);
				}
				newCameraPosition = transform.position + scrollingSpeed * dir * Time.deltaTime;
			}
		}
		lastMousePosition = screenMouse;
	}

	void LateUpdate() {
		if (canInteract) {
			bool canScroll = isScrollEnabled || RogueLikeController.CheatEnableCameraControlByMouse;
			if (!canScroll) {
				CharacterInMap partyInMap = RogueLikeController.PartyInMap;
				if (partyInMap != null) {
					Vector3 partyInMapPosition = partyInMap.transform.position;
					newCameraPosition.x = partyInMapPosition.x;
					newCameraPosition.y = partyInMapPosition.y;
				}
			}
		}
		ScreenSize screenSize = new ScreenSize(Screen.width, Screen.height);
		bool isDoubleResolution = pixelPerfectProfile != null && pixelPerfectProfile.doubleSizeResolutions.Contains(screenSize);
		// With a resolution listed in the profile's doubleSizeResolutions this margin is halved
		// again.
		float camSize = cam.orthographicSize * 0.5f;
		if (isDoubleResolution) {
			camSize *= 0.5f;
		}
		// Bounds are shrunk by camSize on each side: x from 0 to 10 with camSize 3 gives [3, 7].
		// When they are narrower, e.g. camSize 6 giving [6, 4], both limits collapse to the
		// midpoint 5, centring the camera.
		Vector2 limitX = new Vector2(scrollingBounds.min.x + camSize, scrollingBounds.max.x - camSize);
		if (limitX.y < limitX.x) {
			float x = Mathf.Lerp(limitX.x, limitX.y, 0.5f);
			limitX.x = x;
			limitX.y = x;
		}
		Vector2 limitY = new Vector2(scrollingBounds.min.y + camSize, scrollingBounds.max.y - camSize);
		if (limitY.y < limitY.x) {
			float y = Mathf.Lerp(limitY.x, limitY.y, 0.5f);
			limitY.x = y;
			limitY.y = y;
		}
		newCameraPosition.x = Mathf.Clamp(newCameraPosition.x, limitX.x, limitX.y);
		newCameraPosition.y = Mathf.Clamp(newCameraPosition.y, limitY.x, limitY.y);
		transform.position = newCameraPosition;
	}

	private void OnRoomsCreated(Vector2 startPos, Vector2 lastPos, Bounds bounds) {
		scrollingBounds = bounds;
		// Bounds are refreshed on each event, but only the first event places the camera at
		// lastPos, keeping its z.
		if (!isInitialized) {
			Vector3 pos = new Vector3(lastPos.x, lastPos.y, cam.transform.position.z);
			transform.position = pos;
			newCameraPosition = pos;
			isInitialized = true;
		}
		logger.Debug("Calculating bounds for " + GetType());
	}

	public static void Move(Vector3 worldPos, IEnumerator beforeCallback, IEnumerator afterCallback) {
		if (instance == null) {
			return;
		}
		instance.MoveInternal(worldPos, beforeCallback, afterCallback);
	}

	private void MoveInternal(Vector3 worldPos, IEnumerator beforeCallback, IEnumerator afterCallback) {
		// A new move stops the running one, whose afterCallback then never runs.
		if (coroutine != null) {
			StopCoroutine(coroutine);
			coroutine = null;
		}
		Vector3 srcPos = transform.position;
		// z is kept from the current position so only x and y move.
		Vector3 destPos = new Vector3(worldPos.x, worldPos.y, srcPos.z);
		coroutine = StartCoroutine(MoveCoroutine(srcPos, destPos, beforeCallback, afterCallback));
	}

	private IEnumerator MoveCoroutine(Vector3 srcPos, Vector3 destPos, IEnumerator beforeCallback, IEnumerator afterCallback) {
		if (beforeCallback != null) {
			// The before callback runs as a nested coroutine and must finish before the glide
			// starts.
			yield return beforeCallback;
		}
		float dist = Vector3.Distance(srcPos, destPos);
		float curTime = 0f;
		// Glide time is distance over speed: 40 units at 20 per second take 2 seconds. A zero
		// distance goes straight to destPos.
		float duration = dist / automoveSpeed;
		while (true) {
			if (curTime < duration) {
				newCameraPosition = Vector3.Lerp(srcPos, destPos, curTime / duration);
				curTime += Time.deltaTime;
				yield return null;
			}
			else {
				// The last step snaps exactly to destPos, since the lerp factor never reaches 1
				// inside the loop.
				newCameraPosition = destPos;
				break;
			}
		}
		if (afterCallback != null) {
			yield return afterCallback;
		}
		// Clearing the handle is what re-enables canInteract, input scrolling and party following.
		coroutine = null;
	}

	public void SetScrollingSpeed(float min, float max) {
		minScrollingSpeed = min;
		maxScrollingSpeed = max;
	}
}
