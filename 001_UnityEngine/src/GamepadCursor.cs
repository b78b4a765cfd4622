/*
 * Drives a UI cursor on a canvas from UniversalInput's pointer position. Awake registers the
 * single instance and builds a hidden cursor from the prefab, and the static Activate and
 * Deactivate show or hide it. While active, each Update moves the cursor and raycasts the UI under
 * it. When the left-button action is pressed, it submits the first Button hit; otherwise it sends
 * pointer-enter to the Selectables under it. Per-frame press results are kept in static flags and
 * announced through the static onPressButton and onPressEmpty callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GamepadCursor : MonoBehaviour, IGamepadCursor {

	private static readonly Log4Unity logger = Log4Unity.GetLogger<GamepadCursor>();

	private static GamepadCursor instance = null;
	/// <summary>
	/// Reset at the start of every Update and set by the same frame's click, so readers only ever
	/// see the current frame's result.
	/// </summary>
	private static bool isPressedButton = false;
	private static bool isPressedNothing = false;

	/// <summary>Одиночка.</summary>
	public static GamepadCursor Instance { get { return instance; } }
	/// <summary>Кеш флага того, что курсор активирован.</summary>
	public static bool IsActivated { get { return instance != null && instance.isActivated; } }

	/// <summary>Кеш флага, что за последний кадр было нажатие на кнопку (UI).</summary>
	public static bool IsPressedButton { get { return IsActivated ? isPressedButton : false; } }
	/// <summary>Кеш флага, что за последний кадр было нажатие на "пустоту"/"ничего" (UI).</summary>
	public static bool IsPressedNothing { get { return IsActivated ? isPressedNothing : true; } }

	/// <summary>Событие, что было нажатие на кнопку (UI).</summary>
	public static System.Action onPressButton = null;
	/// <summary>Событие, что было нажатие на "пустоту"/"ничего" (UI).</summary>
	public static System.Action onPressEmpty = null;

	[SerializeField] private string mouseLeftButton = "Mouse_Left_Button";
	[SerializeField] private string mouseRightButton = "Mouse_Right_Button";

	[SerializeField] private EventSystem eventSystem = null;
	[SerializeField] private Canvas cursorCanvas = null;
	[SerializeField] private RectTransform cursorPrefab = null;

	/// <summary>
	/// Changed only by ActivateInternal and DeactivateInternal; gates all cursor movement,
	/// raycasting and clicking in Update.
	/// </summary>
	private bool isActivated = false;
	private bool isActivatedFirstTime = false;
	private RectTransform cursor = null;
	private Vector2 cursorPosition = Vector2.zero;
	private bool lastFramePressed = false;
	/// <summary>
	/// Refilled by RaycastAll on each active frame and cleared on every frame, so
	/// IsPointerOverGameObject reports false while the cursor is deactivated.
	/// </summary>
	private readonly List<RaycastResult> cursorRaycastResults = new List<RaycastResult>();
	private GameObject cursorRaycastGameObject = null;

	/// <summary>
	/// Raycast hits that have received OnPointerEnter; kept across frames so each one gets
	/// OnPointerExit once it drops out of the current hits.
	/// </summary>
	private readonly List<RaycastResult> hovered = new List<RaycastResult>();

	public bool IsPointerOverGameObject() {
		return cursorRaycastResults.Count != 0;
	}

	private void Awake() {
		instance = this;

		// Keeps the object through scene loads, so the static instance stays valid across scenes.
		DontDestroyOnLoad(this);

		if (cursorCanvas == null) {
			logger.Error("[GamepadCursor] cursorCanvas is null, cursor not initialized, disabling script.");
			// A disabled instance makes Activate and Deactivate do nothing, so a missing reference
			// leaves the cursor permanently off.
			enabled = false;
			return;
		}
		if (eventSystem == null) {
			logger.Error("[GamepadCursor] eventSystem is null, cursor not initialized, disabling script.");
			enabled = false;
			return;
		}
		if (cursorPrefab == null) {
			logger.Error("[GamepadCursor] cursorPrefab is null, cursor not initialized, disabling script.");
			enabled = false;
			return;
		}
		
		cursor = Instantiate(cursorPrefab);
		cursor.name = cursor.name.Replace("(Clone)", string.Empty);
		cursor.SetParent(cursorCanvas.transform);
		cursor.localScale = Vector3.one;
		// Starts hidden until ActivateInternal shows it.
		cursor.gameObject.SetActive(false);

		// Turns off raycastTarget on the cursor's own graphics, so RaycastAll in Update hits the
		// UI beneath the cursor rather than the cursor itself.
		List<Graphic> graphics = new List<Graphic>();
		graphics.AddRange(cursor.GetComponentsInChildren<Graphic>());
		Graphic graphic = cursor.GetComponent<Graphic>();
		if(graphic != null) {
			graphics.Add(graphic);
		}
		for(int i=0;i<graphics.Count;i++) {
			if(graphics[i] != null) {
				graphics[i].raycastTarget = false;
			}
		}
	}
	private void Update() {
		// Every frame starts with the press flags and raycast hits cleared, even while the cursor
		// is inactive.
		lastFramePressed = false;
		isPressedButton = false;
		isPressedNothing = false;
		cursorRaycastResults.Clear();
		cursorRaycastGameObject = null;

		if (isActivated) {
			// Moves the cursor to the end of its parent's children so it draws above its siblings.
			cursor.SetAsLastSibling();
			cursorPosition = UniversalInput.mousePosition;
			cursor.position = UIUtils.GetWorldPositionFromScreenPosition(cursorPosition, cursorCanvas);

			PointerEventData pointer = UniversalInput.pointer;
			// EventSystem.RaycastAll sorts hits front to back, so the loops below see the topmost
			// element first.
			eventSystem.RaycastAll(pointer, cursorRaycastResults);

			if(UniversalInput.GetKeyDown(mouseLeftButton)) {
				pointer.pressPosition = cursorPosition;
				pointer.clickCount++;
				// Walks hits from the top. A blocker with isBlockSubmitting stops the search, so a
				// Button behind it is not submitted. The first Button found is submitted and ends
				// the search.
				for (int i = 0; i < cursorRaycastResults.Count; i++) {
					cursorRaycastGameObject = cursorRaycastResults[i].gameObject;

					GamepadCursorBlocker cursorBlocker = cursorRaycastGameObject.GetComponent<GamepadCursorBlocker>();
					if(cursorBlocker != null && cursorBlocker.isBlockSubmitting) {
						break;
					}

					Button button = cursorRaycastGameObject.GetComponent<Button>();
					if(button != null) {
						button.OnSubmit(pointer);
						lastFramePressed = true;
						isPressedButton = true;
						if(onPressButton != null) {
							onPressButton();
						}
						break;
					}
				}
				// Any press that submitted no Button counts as a press on nothing. That includes a
				// press stopped by a blocker and one made over empty space.
				if(!lastFramePressed) {
					lastFramePressed = true;
					isPressedNothing = true;
					if(onPressEmpty != null) {
						onPressEmpty();
					}
				}
			} else {
				// Without a click, every Selectable above the first blocking element gets
				// OnPointerEnter on each frame it stays under the cursor, not only on entry. Each
				// is recorded once in hovered.
				for (int i = 0; i < cursorRaycastResults.Count; i++) {
					cursorRaycastGameObject = cursorRaycastResults[i].gameObject;

					GamepadCursorBlocker cursorBlocker = cursorRaycastGameObject.GetComponent<GamepadCursorBlocker>();
					if(cursorBlocker != null && cursorBlocker.isBlockSubmitting) {
						break;
					}

					Selectable selectable = cursorRaycastGameObject.GetComponent<Selectable>();
					if(selectable) {
						selectable.OnPointerEnter(pointer);
						if(!hovered.Contains(cursorRaycastResults[i])) {
							hovered.Add(cursorRaycastResults[i]);
						}
					}
				}
			}
		}

		if(hovered.Count > 0) {
			// Iterates backwards so RemoveAt skips no entries. After Deactivate, isActivated is
			// false, so every hovered entry gets OnPointerExit on the next Update.
			for(int i = hovered.Count - 1; i >= 0; i--) {
				if(!isActivated || !cursorRaycastResults.Contains(hovered[i])) {
					cursorRaycastGameObject = hovered[i].gameObject;
					if(cursorRaycastGameObject != null) {
						Selectable selectable = cursorRaycastGameObject.GetComponent<Selectable>();
						if(selectable != null) {
							selectable.OnPointerExit(UniversalInput.pointer);
						}
					}
					hovered.RemoveAt(i);
				}
			}
		}
	}

	/// <summary>Активация курсора.</summary>
	public static void Activate() {
		// Does nothing before Awake has run, or when Awake disabled the script for a missing
		// reference.
		if (instance == null || !instance.enabled) {
			return;
		}
		instance.ActivateInternal();
	}
	/// <summary>Деактивация курсора.</summary>
	public static void Deactivate() {
		if (instance == null || !instance.enabled) {
			return;
		}
		instance.DeactivateInternal();
	}

	private void ActivateInternal() {
		if (isActivated) {
			return;
		}
		isActivated = true;

		if (cursor == null) {
			logger.Error(nameof(ActivateInternal) + ": cursor is null, wtf?");
			return;
		}

		if (!cursor.gameObject.activeSelf) {
			cursor.gameObject.SetActive(true);
			// Places the newly shown cursor at the last position recorded by Update.
			cursor.position = UIUtils.GetWorldPositionFromScreenPosition(cursorPosition, cursorCanvas);
		}
		if(!isActivatedFirstTime) {
			isActivatedFirstTime = true;
		}
	}
	private void DeactivateInternal() {
		if (!isActivated) {
			return;
		}
		// Clearing the flag is enough for the next Update to send OnPointerExit to every hovered
		// Selectable.
		isActivated = false;

		if (cursor == null) {
			logger.Error(nameof(DeactivateInternal) + ": cursor is null, wtf?");
			return;
		}

		if (cursor.gameObject.activeSelf) {
			cursor.gameObject.SetActive(false);
		}
	}
}

public class GamepadCursorBlocker : MonoBehaviour {
	/// <summary>
	/// Put on a UI element to stop cursor clicks and hovers from reaching anything after it in
	/// raycast order; on by default.
	/// </summary>
	[SerializeField] public bool isBlockSubmitting = true;
}
