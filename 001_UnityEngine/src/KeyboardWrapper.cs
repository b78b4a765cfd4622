/*
 * Maps action names to keyboard keys and input axes, and mirrors the system mouse into a
 * PointerEventData. Configure must run first: it copies the bindings from a KeyboardConfig,
 * replacing earlier ones, and creates the pointer once with id -1. Update copies
 * Input.mousePosition into the pointer, then sets anyKeyDown if a bound key or mouse button 0 to 2
 * is held. Centerize and the mousePosition setter are empty, and the getter always reads
 * Input.mousePosition, so the cursor cannot be moved through this wrapper.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Keyboard - Pointer over GameObjects
/// </summary>
public class KeyboardWrapper : IInputWrapper
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<KeyboardWrapper>();
    private PointerEventData mousePointer = null;
    private readonly Dictionary<string, KeyCode> keyCodes = new Dictionary<string, KeyCode>();
    private readonly Dictionary<string, string> axises = new Dictionary<string, string>();

    // input type
    public EInputType type
    {
        get { return EInputType.KEYBOARD; }
    }

    public void Configure(IInputConfig config)
    {
        // A config of another type gives null; the method logs and returns, and the earlier
        // bindings stay in place.
        var kc = config as KeyboardConfig;

        if (kc == null)
        {
            logger.Error("[" + GetType() + "] Configure: config is not " + typeof(KeyboardConfig).Name);
            return;
        }

        keyCodes.Clear();

        foreach (var kv in kc.keyCodes)
        {
            keyCodes.Add(kv.Key, kv.Value);
        }

        axises.Clear();

        foreach (var kv in kc.axises)
        {
            axises.Add(kv.Key,kv.Value);
        }

        // Created only once, so reconfiguring keeps the same pointer object.
        if (mousePointer == null)
        {
            mousePointer = new PointerEventData(EventSystem.current);
            mousePointer.pointerId = -1;
        }

        logger.Debug("[" + GetType() + "] Configure: success (" + keyCodes.Count + ")");
    }

    public void Update()
    {
        if (pointer != null)
        {
            // The position is copied before the key checks, because those loops return early and
            // would otherwise skip it.
            pointer.position = Input.mousePosition;
        }

        anyKeyDown = false;

        foreach (var kv in keyCodes)
        {
            if(Input.GetKey(kv.Value))
            {
                anyKeyDown = true;
                // Returning at the first held key also skips the mouse button check.
                return;
            }
        }

        // Buttons 0, 1 and 2 are Unity's left, right and middle mouse buttons.
        for (int i = 0; i < 3; i++)
        {
            if(Input.GetMouseButton(i))
            {
                anyKeyDown = true;
                return;
            }
        }
    }

    /// <summary>
    /// Centrize pointer
    /// </summary>
    public void Centerize()
    {

    }

    /// <summary>
    /// Pointer is over game object?
    /// </summary>
    public bool IsPointerOverGameObject()
    {
        // Uses the EventSystem's default pointer test; returns false when there is no EventSystem.
        return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
    }

    /// <summary>
    /// Get axis depends on action
    /// </summary>
    public float GetAxis(string action)
    {
        // An unbound action yields 0 instead of throwing.
        return axises.ContainsKey(action) ? Input.GetAxis(axises[action]) : 0;
    }

    public float GetAxisRaw(string action)
    {
        return axises.ContainsKey(action) ? Input.GetAxisRaw(axises[action]) : 0;
    }

    /// <summary>
    /// Return KeyCode depends on action
    /// If not exist then - return KeyCode.None
    /// </summary>
    public KeyCode GetKeyCode(string action)
    {
        return keyCodes.ContainsKey(action) ? keyCodes[action] : KeyCode.None;
    }

    public bool GetKey(string action)
    {
        return keyCodes.ContainsKey(action) ? Input.GetKey(keyCodes[action]) : false;
    }

    public bool GetKeyDown(string action)
    {
        return keyCodes.ContainsKey(action) ? Input.GetKeyDown(keyCodes[action]) : false;
    }

    public bool GetKeyUp(string action)
    {
        return keyCodes.ContainsKey(action) ? Input.GetKeyUp(keyCodes[action]) : false;
    }

    /// <summary>
    /// Any key pressed
    /// </summary>
    public bool anyKeyDown { get; private set; }

    /// <summary>
    /// Mouse position setter/getter
    /// </summary>
    public Vector2 mousePosition
    {
        get
        {
            // Input.mousePosition is a Vector3; converting it to Vector2 drops z.
            return Input.mousePosition;
        }
        set
        {

        }
    }

    public PointerEventData pointer
    {
        get { return mousePointer; }
    }
}
