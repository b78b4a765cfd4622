using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// High-level universal input management system.
/// Operated <see cref="IInputWrapper"/>
/// </summary>
public static class UniversalInput
{
    private static IInputWrapper current = null;
    private static readonly KeyboardWrapper KEYBOARD_WRAPPER = new KeyboardWrapper();
    private static readonly XBox360Wrapper GAMEPAD_WRAPPER = new XBox360Wrapper();
    private static readonly List<IInputConfig> configs = new List<IInputConfig>();

    /// <summary>
    /// Calling when input changed from keyboard to gamepad or from gamepad to keyboard
    /// </summary>
    public static Action<EInputType> onInputChanged = null;
    /// <summary>
    /// Objects under mouse cursor
    /// </summary>
    private static readonly List<RaycastResult> pointerRaycastResults = new List<RaycastResult>();
    private static UniversalInputBehaviour behaviour = null;

    /// <summary>
    /// Runs on first use of the class. It picks the starting wrapper from the connected joystick
    /// names and creates the helper object that runs end-of-frame callbacks.
    /// </summary>
    static UniversalInput()
    {
        // detect gamepad

        var gamepadDetected = false;
        var nameArray = Input.GetJoystickNames();

        if (nameArray != null && nameArray.Length > 0)
        {
            for (int i = 0; i < nameArray.Length; i++)
            {
                var name = nameArray[i];

                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                var nameLowercase = name.ToLowerInvariant();

                // Matching is case-insensitive on a substring, so any name containing "xbox 360"
                // or "xbox360" selects the gamepad. Other pads start on the keyboard wrapper.
                if (nameLowercase.Contains("xbox 360") || nameLowercase.Contains("xbox360"))
                {
                    gamepadDetected = true;
                    break;
                }
            }
        }

        // set input wrapper depends of gamepad detection results
        if (gamepadDetected)
        {
            current = GAMEPAD_WRAPPER;
        }
        else
        {
            current = KEYBOARD_WRAPPER;
        }

        var go = new GameObject("UniversalInput");
        behaviour = go.AddComponent<UniversalInputBehaviour>();
    }

    public static void AddConfig(IInputConfig config)
    {
        configs.Add(config);
    }

    /// <summary>
    /// Applies each queued config to the wrapper of its type, then empties the queue so each config
    /// is applied once. Configs of any other type are dropped.
    /// </summary>
    public static void Configure()
    {
        for (int i = 0; i < configs.Count; i++)
        {
            if (configs[i].type == EInputType.KEYBOARD)
            {
                KEYBOARD_WRAPPER.Configure(configs[i]);
            }
            else if (configs[i].type == EInputType.GAMEPAD)
            {
                GAMEPAD_WRAPPER.Configure(configs[i]);
            }
        }

        configs.Clear();
    }

    public static void Update()
    {
        // Only the inactive wrapper is polled for a switch. On the frame it reports a key, it
        // becomes current and the old wrapper skips its update for that frame.
        if (current.type == EInputType.KEYBOARD)
        {
            GAMEPAD_WRAPPER.Update();

            if (GAMEPAD_WRAPPER.anyKeyDown)
            {
                current = GAMEPAD_WRAPPER;

                if (onInputChanged != null)
                {
                    onInputChanged.Invoke(current.type);
                }
            }
            else
            {
                current.Update();
            }
        }
        else if (current.type == EInputType.GAMEPAD)
        {
            KEYBOARD_WRAPPER.Update();

            if (KEYBOARD_WRAPPER.anyKeyDown)
            {
                current = KEYBOARD_WRAPPER;

                if (onInputChanged != null)
                {
                    onInputChanged.Invoke(current.type);
                }
            }
            else
            {
                current.Update();
            }
        }

        // Runs after any switch, so the raycast uses the pointer of the wrapper that is now
        // current. Without an EventSystem, the list keeps the results from the last raycast.
        if (EventSystem.current != null)
        {
            EventSystem.current.RaycastAll(pointer, pointerRaycastResults);
        }
    }

    /// <summary>
    /// Centrize pointer
    /// </summary>
    public static void Centerize()
    {
        current.Centerize();
    }

    /// <summary>
    /// Pointer is over game object?
    /// </summary>
    public static bool IsPointerOverGameObject()
    {
        return current.IsPointerOverGameObject();
    }

    public static EInputType type
    {
        get { return current.type; }
    }

    #region Keyboard / Gamepad
    /// <summary>
    /// Get key code assigned to action
    /// </summary>
    public static KeyCode GetKeyCode(string action)
    {
        return current.GetKeyCode(action);
    }

    /// <summary>
    /// Returns the value of the virtual axis identified by axisName.
    /// </summary>
    /// <returns>The axis.</returns>
    /// <param name="axisName">Axis name.</param>
    public static float GetAxis(string action)
    {
        return current.GetAxis(action);
    }

    /// <summary>
    /// Returns true while the user holds down the key identified by the key KeyCode enum parameter.
    /// </summary>
    /// <returns><c>true</c>, if key was gotten, <c>false</c> otherwise.</returns>
    /// <param name="action">Action.</param>
    public static bool GetKey(string action)
    {
        return current.GetKey(action);
    }

    /// <summary>
    /// Returns true during the frame the user starts pressing down the key identified by the key KeyCode enum parameter.
    /// </summary>
    /// <returns><c>true</c>, if key down value was gotten, <c>false</c> otherwise.</returns>
    /// <param name="action">Action.</param>
    public static bool GetKeyDown(string action)
    {
        return current.GetKeyDown(action);
    }

    /// <summary>
    /// Returns true during the frame the user releases the key identified by the key KeyCode enum parameter.
    /// </summary>
    /// <returns><c>true</c>, if key up was gotten, <c>false</c> otherwise.</returns>
    /// <param name="action">Action.</param>
    public static bool GetKeyUp(string action)
    {
        return current.GetKeyUp(action);
    }

    /// <summary>
    /// Get any key/button pressed
    /// </summary>
    public static bool anyKeyDown
    {
        get { return current.anyKeyDown; }
    }
    #endregion

    #region Mouse / Pointer
    /// <summary>
    /// Get/Set mouse position
    /// </summary>
    public static Vector2 mousePosition
    {
        get { return current.mousePosition; }
        set { current.mousePosition = value; }
    }

    /// <summary>
    /// Pointer
    /// </summary>
    public static PointerEventData pointer
    {
        get { return current.pointer; }
    }

    /// <summary>
    /// Move mouse cursor to object
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="canvas"></param>
    /// <param name="anchor"></param>
    public static void SetMousePosition(Transform transform, Canvas canvas, EAnchor anchor = EAnchor.MIDDLE)
    {
        SetMousePosition(transform, canvas, anchor, Vector2.zero);
    }

    public static void SetMousePosition(Transform transform, Canvas canvas, EAnchor anchor, Vector2 offset)
    {
        if (transform == null)
        {
            return;
        }

        var rectTransform = transform.GetComponent<RectTransform>();

        if (rectTransform != null)
        {
            SetMousePosition(rectTransform, canvas, anchor, offset);
        }
        else
        {
            // Non-UI objects are projected with the canvas camera, else the main camera. With no
            // camera at all, the world position is used directly as screen coordinates.
            var camera = canvas != null && canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            Vector2 position = camera != null ? (Vector2)camera.WorldToScreenPoint(transform.position) : (Vector2)transform.position;
            SetMousePosition(position + offset);
        }
    }

    /// <summary>
    /// Move mouse cursor to object
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="canvas"></param>
    /// <param name="anchor"></param>
    public static void SetMousePosition(RectTransform rectTransform, Canvas canvas, EAnchor anchor = EAnchor.MIDDLE)
    {
        SetMousePosition(rectTransform, canvas, anchor, Vector2.zero);
    }

    public static void SetMousePosition(RectTransform rectTransform, Canvas canvas, EAnchor anchor, Vector2 offset)
    {
        if (rectTransform == null)
        {
            return;
        }

        // Deferred to the end of the frame so the rect reflects this frame's layout changes. If
        // the helper object is gone, the call does nothing.
        if (behaviour != null)
        {
            behaviour.EndOfFrame(delegate ()
            {
                // Rebuilds pending canvas layout before the rect is read.
                Canvas.ForceUpdateCanvases();

                var screenRect = ScreenHelper.GetScreenRect(rectTransform, canvas);
                var position = screenRect.GetPoint(anchor, offset);

                SetMousePosition(position);
            });
        }
    }

    public static void SetMousePosition(Vector2 position)
    {
        mousePosition = position;
    }
    #endregion

    #region Mouse Over
    /// <summary>
    /// Pointer is over game object
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static bool IsMouseOver(GameObject go)
    {
        // Compares against the exact objects hit in the last Update, so a hit on a child does not
        // match its parent.
        for (int i = 0; i < pointerRaycastResults.Count; i++)
        {
            if (pointerRaycastResults[i].gameObject == go)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Get component T of object under mouse cursor.
    /// If size is 0 or less then size = total objects count under mouse cursor
    /// </summary>
    public static T GetMouseOver<T>(int size = -1) where T : Component
    {
        var comp = GetMouseOver(typeof(T), size);
        return comp != null ? (T) comp : default(T);
    }

    /// <summary>
    /// Get component T of object under mouse cursor
    /// In unsafe mode try-catch not be used.
    /// If size is 0 or less then size = total objects count under mouse cursor
    /// </summary>
    public static T GetMouseOverUnsafe<T>(int size = -1)
    {
        var comp = GetMouseOver(typeof(T), size);
        // T is unconstrained, so interface types can be requested. The is check keeps a
        // non-matching result from throwing and yields default(T) instead.
        return comp != null && comp is T ? (T)(object)comp : default(T);
    }

    /// <summary>
    /// Get component T of object under mouse cursor
    /// In unsafe mode try-catch not be used.
    /// If size is 0 or less then size = total objects count under mouse cursor
    /// </summary>
    public static Component GetMouseOver(Type type, int size = -1)
    {
        // A positive size limits the search to the first hits, clamped to the hit count; zero or
        // negative searches all hits. With 5 hits, size 10 becomes 5 and size 2 checks only the
        // first two.
        if (size > 0)
        {
            size = Mathf.Clamp(size, 0, pointerRaycastResults.Count);
        }
        else
        {
            size = pointerRaycastResults.Count;
        }

        Component comp = null;

        // Returns the first hit carrying the component, in raycast result order. Returns null when
        // none has it or the list is empty.
        for (int i = 0; i < size; i++)
        {
            comp = pointerRaycastResults[i].gameObject.GetComponent(type);

            if (comp != null)
            {
                break;
            }
        }

        return comp;
    }

    /// <summary>
    /// Return if type of component is over mouse cursor.
    /// If size is 0 or less then size = total objects count under mouse cursor
    /// </summary>
    public static bool IsMouseOver(Type type, int size = -1)
    {
        return GetMouseOver(type, size) != null;
    }
    #endregion
}
