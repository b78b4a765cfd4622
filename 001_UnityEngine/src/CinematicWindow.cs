/*
 * Plays one cinematic prefab, looked up by id, in a single shared window, and lets the player skip
 * by holding a key. Static members load the instance on first use through WindowsManager.
 * ShowWindow stores the id and callback before ShowNow so that OnShow can read them. OnShow
 * creates the cinematic item, and the item calls HideWindow when it finishes. OnHide destroys the
 * item, resets the skip timers and runs the callback once.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CinematicWindow : BaseWindow
{
    /// <summary>
    /// Set once loading has been tried and cleared only by DestroyWindow. While it is set, a null
    /// instance is not loaded again.
    /// </summary>
    private static bool initialized;

    [SerializeField] private CanvasScaler canvasScaler;
    [SerializeField] private RectTransform cinematicLayout;
    [SerializeField] private Image skipProgress;
    [SerializeField] private List<AudioClip> frameDrawSounds;
    [SerializeField] private List<AudioClip> frameHideSounds;
    [SerializeField] private float skipDuration = 3f;
    [SerializeField] private float skipDelay = 0.75f;

    private int cinematicId;
    private Action callback;

    private CinematicWindowCinematicItem current;
    private float currentDelayTime;
    private float currentSkipTime;

    private static CinematicWindow _instance = null;

    private static CinematicWindow instance
    {
        get
        {
            if (_instance == null && !initialized)
            {
                _instance = WindowsManager.LoadAndGet<CinematicWindow>();
                initialized = true;
            }

            return _instance;
        }
    }

    public static bool IsInitialized
    {
        get
        {
            return initialized;
        }
    }

    public static bool IsVisible
    {
        get
        {
            // Checking IsInitialized first means that asking about visibility never loads the
            // window.
            return IsInitialized && instance.visible;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    public static void ShowWindow(int cinematicId, Action callback)
    {
        instance.cinematicId = cinematicId;
        instance.callback    = callback;
        instance.ShowNow();
    }

    public static void HideWindow()
    {
        instance.HideNow();
    }

    public static void DestroyWindow()
    {
        if (initialized)
        {
            // The flag is cleared before the instance is read, but the getter still returns the
            // existing instance. Clearing _instance afterwards makes the next access load a fresh
            // window.
            initialized = false;
            instance.DestroyNow();
            _instance = null;
        }
    }

    protected override void OnHide()
    {
        currentSkipTime = 0f;
        currentDelayTime = 0f;

        if (current != null)
        {
            current.DestroySelf();
            current = null;
        }

        if (callback != null)
        {
            callback();
            // Clearing the callback after the call means a later hide cannot run it a second time.
            callback = null;
        }
    }

    protected override void OnShow()
    {
        currentSkipTime = 0f;
        currentDelayTime = 0f;

        CinematicEntity cinematicEntity = GameDictionaries.GetEntityById<int, CinematicEntity>(cinematicId);
        // A missing entity or prefab hides the window at once instead of playing anything.
        if (cinematicEntity == null)
        {
            HideNow();
            return;
        }

        CinematicWindowCinematicItem cinematicPrefab = Resources.Load<CinematicWindowCinematicItem>(cinematicEntity.PrefabPath);
        if (cinematicPrefab == null)
        {
            HideNow();
            return;
        }

        current = Instantiate(cinematicPrefab);
        current.SetupScript(cinematicLayout);
        current.SetupItem(canvas, canvasScaler);
        current.Play(frameDrawSounds, frameHideSounds, () =>
        {
            HideWindow();
        });
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Keys are ignored for the first skipDelay seconds after showing. After that, holding any
        // key adds up time, and releasing all keys resets it to zero.
        if (currentDelayTime < skipDelay)
        {
            currentDelayTime += Time.deltaTime;
        }
        else
        {
            if (Input.anyKey)
            {
                currentSkipTime += Time.deltaTime;

                // With the default 3 seconds, the cinematic is skipped once keys have been held
                // for just over 3 seconds.
                if (currentSkipTime > skipDuration)
                {
                    HideWindow();
                    currentSkipTime = 0f;
                }
            }
            else
            {
                currentSkipTime = 0f;
            }
        }

        if (skipProgress != null)
        {
            // The fill shows how far the skip has got: holding keys for 1.5 of 3 seconds gives
            // 0.5.
            skipProgress.fillAmount = currentSkipTime / skipDuration;
        }
    }
}
