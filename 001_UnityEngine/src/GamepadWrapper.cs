/*
 * Drives a virtual pointer from gamepad axes and maps action names to key codes and input axis
 * names. Configure must run before Update, Centerize or mousePosition are used: it copies the
 * bindings from a GamepadConfig<T> and creates the PointerEventData they dereference. Each Update
 * recomputes anyKeyDown over the bound keys and derives a speed from GamepadSensitivity for the
 * current screen size. It then moves the pointer by the raw axes and clamps it to the screen, and
 * finally clears the EventSystem selection. Hover checks go to the configured IGamepadCursor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Gamepad -> Pointer over GameObjects
/// </summary>
public class GamepadWrapper<T> : IInputWrapper where T : GamepadButton
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<GamepadWrapper<T>>();
    /// <summary>
    /// Action name to KeyCode, refilled from the config's buttons on each Configure.
    /// </summary>
    private readonly Dictionary<string, KeyCode> keyCodes = new Dictionary<string, KeyCode>();
    /// <summary>
    /// Action name to Unity input axis name, taken from each config axis's GetAxis().
    /// </summary>
    private readonly Dictionary<string, string> axises = new Dictionary<string, string>();
    /// <summary>
    /// Pixels per second set by the last Update; it stays 1 until Update first runs.
    /// </summary>
    private float gamepadSpeed = 1;
    private PointerEventData gamepadPointer = null;
    private GamepadSensitivity gamepadSensitivity;
    /// <summary>
    /// Action names whose axes move the pointer horizontally and vertically.
    /// </summary>
    private string gamepadXAxisAction;
    private string gamepadYAXisAction;
    /// <summary>
    /// Answers hover checks; when null, IsPointerOverGameObject returns false.
    /// </summary>
    private IGamepadCursor gamepadCursor;

    // input type
    public EInputType type
    {
        get { return EInputType.GAMEPAD; }
    }

    public void Configure(IInputConfig config)
    {
        // A config of any other type gives null here, so the method logs and returns with the
        // previous bindings left as they were.
        var gc = config as GamepadConfig<T>;

        if (gc == null)
        {
            logger.Error("[" + GetType() + "] Configure: config is not " + typeof(GamepadConfig<T>).Name);
            return;
        }

        gamepadSensitivity = gc.sensitivity;
        gamepadXAxisAction = gc.xAxis;
        gamepadYAXisAction = gc.yAxis;
        gamepadCursor = gc.cursor;

        // Clearing first makes each Configure replace the bindings rather than merge them, since
        // Add throws on a key that is already present.
        keyCodes.Clear();

        foreach (var kv in gc.buttons)
        {
            keyCodes.Add(kv.Key, kv.Value.keycode);
        }

        axises.Clear();

        foreach (var kv in gc.axises)
        {
            axises.Add(kv.Key,kv.Value.GetAxis());
        }

        // The pointer is created only once, so its position survives reconfiguration; id -2
        // differs from the -1 that KeyboardWrapper uses.
        if(gamepadPointer == null)
        {
            gamepadPointer = new PointerEventData(EventSystem.current);
            gamepadPointer.pointerId = -2;
        }

        logger.Debug("[" + GetType() + "] Configure: success (" + keyCodes.Count + ")");
    }

    public void Update()
    {
        // Reset every frame; the loop stops at the first held key.
        anyKeyDown = false;

        foreach (var kv in keyCodes)
        {
            if(Input.GetKey(kv.Value))
            {
                anyKeyDown = true;
                break;
            }
        }

        // Recomputed each frame so that a change of resolution takes effect at once.
        gamepadSpeed = gamepadSensitivity.GetSpeed(Screen.width, Screen.height);

        if (pointer != null)
        {
            var pos = pointer.position;
            // Unscaled time keeps the cursor moving while Time.timeScale is 0; for example, axis
            // 1, speed 800 and a delta of 0.016 s move it 12.8 px.
            pos.x += GetAxisRaw(gamepadXAxisAction) * gamepadSpeed * Time.unscaledDeltaTime;
            pos.x = Mathf.Clamp(pos.x, 0, Screen.width);
            pos.y += GetAxisRaw(gamepadYAXisAction) * gamepadSpeed * Time.unscaledDeltaTime;
            pos.y = Mathf.Clamp(pos.y, 0, Screen.height);
            pointer.position = pos;
        }

        if (EventSystem.current != null)
        {
            // Deselects whatever the EventSystem has selected, on every frame this wrapper
            // updates.
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    /// <summary>
    /// Centrize pointer
    /// </summary>
    public void Centerize()
    {
        // Integer division, so a 1921-pixel-wide screen puts x at 960.
        mousePosition = new Vector2(Screen.width/2, Screen.height/2);
    }

    /// <summary>
    /// Pointer is over game object?
    /// </summary>
    public bool IsPointerOverGameObject()
    {
        return gamepadCursor != null ? gamepadCursor.IsPointerOverGameObject() : false;
    }

    /// <summary>
    /// Get axis deped on action
    /// </summary>
    public float GetAxis(string action)
    {
        // An unbound action yields 0; GetAxis returns Unity's smoothed value and GetAxisRaw the
        // unsmoothed one.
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
        // Unbound actions report false rather than throwing.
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
            // Reads through pointer, which is null until Configure has run.
            return pointer.position;
        }
        set
        {
            pointer.position = value;
        }
    }

    public PointerEventData pointer
    {
        get { return gamepadPointer; }
    }
}
