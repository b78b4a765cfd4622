/*
 * Hosts the settings panel as a lazily loaded singleton reached through the static ShowWindow,
 * HideWindow and DestroyWindow. While shown, the window subscribes to the GlobalSettingsController
 * values and rewrites its text fields whenever one changes. OnHide removes exactly those
 * subscriptions and fires the one-shot callback passed to ShowWindow. The arrow buttons only call
 * SettingsHelper change methods; the resulting value change comes back through the subscribed
 * handlers, which format the text through SettingsHelper.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsWindow : BaseWindow
{
    /// <summary>
    /// Shared by the static members; it is null until the window is first requested and again after
    /// DestroyWindow.
    /// </summary>
    private static SettingsWindow _instance = null;
    /// <summary>
    /// Set on the first access to instance even if loading returned nothing, so loading is tried at
    /// most once until DestroyWindow clears it.
    /// </summary>
    private static bool initialized = false;

    private static SettingsWindow instance
    {
        get
        {
            // IsVisible and IsInitialized never trigger this load; they report false until
            // something reads instance.
            if (_instance == null && !initialized)
            {
                _instance = WindowsManager.LoadAndGet<SettingsWindow>();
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
            // Short-circuits to false without touching _instance while the window has not been
            // loaded.
            return initialized && _instance.visible;
        }
    }

    [SerializeField]
    private Button settingsCloseButton;
    [SerializeField]
    private Text settingsResolutionValue;
    [SerializeField]
    private Text settingsFullscreenValue;
    [SerializeField]
    private Text settingsLanguageValue;
    [SerializeField]
    private Text settingsFpsValue;
    [SerializeField]
    private Text settingsMusicVolumeValue;
    [SerializeField]
    private Text settingsSoundVolumeValue;
    [SerializeField]
    private Text settingsTutorialEnabledValue;

    private System.Action onHideCallback = null;

    protected override void OnAwake()
    {
        base.OnAwake();
    }
    protected override void OnLanguageChanged()
    {
        base.OnLanguageChanged();

        // The language label is written only from this handler; the FPS label is rewritten here as
        // well as through its subscription.
        UpdateLanguage(GlobalSettingsController.current.Language.value);
        UpdateFps(GlobalSettingsController.current.Fps.value);
    }
    public static void ShowWindow(System.Action onHideCallback)
    {
        // A new call replaces any callback still waiting from an earlier ShowWindow.
        instance.onHideCallback = onHideCallback;
        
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
            // initialized is cleared and _instance is nulled around DestroyNow, so a later access
            // to instance loads a fresh window.
            initialized = false;
            instance.DestroyNow();
            _instance = null;
        }
    }
    public void OnPressCloseButton()
    {
        // Goes through the static path, so closing behaves like an outside HideWindow call,
        // including the hide callback.
        SettingsWindow.HideWindow();
    }
    /// <summary>
    /// Each setting is drawn once with its current value and then subscribed, so the text is right
    /// on opening and stays in sync while the window is visible.
    /// </summary>
    protected override void OnShow()
    {
        //  Resolution
        UpdateSettingsResolution(GlobalSettingsController.current.ScreenSize.value);
        GlobalSettingsController.current.ScreenSize.onValueChanged += UpdateSettingsResolution;

        //  Fullscreen
        UpdateSettingsFullscreen(GlobalSettingsController.current.ScreenFullscreen.value);
        GlobalSettingsController.current.ScreenFullscreen.onValueChanged += UpdateSettingsFullscreen;

        //  Fps
        UpdateFps(GlobalSettingsController.current.Fps.value);
        GlobalSettingsController.current.Fps.onValueChanged += UpdateFps;

        //  Music volume
        UpdateMusicVolume(GlobalSettingsController.current.MusicVolume.value);
        GlobalSettingsController.current.MusicVolume.onValueChanged += UpdateMusicVolume;

        //  Sound volume
        UpdateSoundVolume(GlobalSettingsController.current.SoundVolume.value);
        GlobalSettingsController.current.SoundVolume.onValueChanged += UpdateSoundVolume;

        //  Tutorial enabled
        UpdateSettingsTutorialEnabled(GlobalSettingsController.current.TutorialEnabled.value);
        GlobalSettingsController.current.TutorialEnabled.onValueChanged += UpdateSettingsTutorialEnabled;

        if (settingsCloseButton != null)
        {
            UniversalInput.SetMousePosition(settingsCloseButton.transform, canvas, EAnchor.MIDDLE);
        }
    }
    /// <summary>
    /// Unsubscribes the same handlers OnShow added, so a hidden window stops updating its text when
    /// settings change.
    /// </summary>
    protected override void OnHide()
    {
        //  Resolution
        GlobalSettingsController.current.ScreenSize.onValueChanged -= UpdateSettingsResolution;

        //  Fullscreen
        GlobalSettingsController.current.ScreenFullscreen.onValueChanged -= UpdateSettingsFullscreen;

        //  Fps
        GlobalSettingsController.current.Fps.onValueChanged -= UpdateFps;

        //  Music volume
        GlobalSettingsController.current.MusicVolume.onValueChanged -= UpdateMusicVolume;

        //  Sound volume
        GlobalSettingsController.current.SoundVolume.onValueChanged -= UpdateSoundVolume;

        //  Tutorial enabled
        GlobalSettingsController.current.TutorialEnabled.onValueChanged -= UpdateSettingsTutorialEnabled;

        if (onHideCallback != null)
        {
            // The callback is cleared after running, so it fires once per ShowWindow.
            onHideCallback();
            onHideCallback = null;
        }
    }
    public void OnPressSettingsResolutionScrollLeft()
    {
        SettingsHelper.ChangeScreenSize(ESettingsScroll.LEFT);
    }
    public void OnPressSettingsResolutionScrollRight()
    {
        SettingsHelper.ChangeScreenSize(ESettingsScroll.RIGHT);
    }
    public void OnPressSettingsFullscreenScrollLeft()
    {
        SettingsHelper.ChangeScreenFullscreen(ESettingsScroll.LEFT);
    }
    public void OnPressSettingsFullscreenScrollRight()
    {
        SettingsHelper.ChangeScreenFullscreen(ESettingsScroll.RIGHT);
    }
    public void OnPressSettingsLanguageScrollLeft()
    {
        SettingsHelper.ChangeLanguage(ESettingsScroll.LEFT);
    }
    public void OnPressSettingsLanguageScrollRight()
    {
        SettingsHelper.ChangeLanguage(ESettingsScroll.RIGHT);
    }
    public void OnPressSettingsFpsLeftScroll()
    {
        SettingsHelper.ChangeFps(ESettingsScroll.LEFT); 
    }
    public void OnPressSettingsFpsRightScroll()
    {
        SettingsHelper.ChangeFps(ESettingsScroll.RIGHT);
    }
    public void OnPressSettingsMusicLeftScroll()
    {
        SettingsHelper.ChangeMusicVolume(ESettingsScroll.LEFT);
    }
    public void OnPressSettingsMusicRightScroll()
    {
        SettingsHelper.ChangeMusicVolume(ESettingsScroll.RIGHT);
    }
    public void OnPressSettingsSoundLeftScroll()
    {
        SettingsHelper.ChangeSoundVolume(ESettingsScroll.LEFT);
    }
    public void OnPressSettingsSoundRightScroll()
    {
        SettingsHelper.ChangeSoundVolume(ESettingsScroll.RIGHT);
    }
    public void OnPressSettingsTutorialEnabledLeftScroll()
    {
        SettingsHelper.ChangeTutorialEnabled(ESettingsScroll.LEFT);
    }
    public void OnPressSettingsTutorialEnabledRightScroll()
    {
        SettingsHelper.ChangeTutorialEnabled(ESettingsScroll.RIGHT);
    }
    private void UpdateSettingsResolution(ScreenSize value)
    {
        SettingsHelper.UpdateScreenSize(settingsResolutionValue, value);
    }
    private void UpdateSettingsFullscreen(bool value)
    {
        SettingsHelper.UpdateBool(settingsFullscreenValue, value);
    }
    private void UpdateLanguage(ELanguage language)
    {
        SettingsHelper.UpdateLanguage(settingsLanguageValue, language);
    }
    private void UpdateFps(EFpsType value)
    {
        SettingsHelper.UpdateFps(settingsFpsValue, value);
    }
    private void UpdateMusicVolume(float volume01)
    {
        SettingsHelper.UpdatePercent01(settingsMusicVolumeValue, volume01);
    }
    private void UpdateSoundVolume(float volume01)
    {
        SettingsHelper.UpdatePercent01(settingsSoundVolumeValue, volume01);
    }
    private void UpdateSettingsTutorialEnabled(bool value)
    {
        SettingsHelper.UpdateBool(settingsTutorialEnabledValue, value);
    }
}
