/*
 * Keeps one background window that is loaded on demand through WindowsManager and driven by static
 * show, hide and destroy calls. The initialized flag gates loading, and DestroyWindow resets the
 * flag and the stored instance so a later call can load again. On awake the window picks its logo
 * by build type and sets the version text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundWindow : BaseWindow
{
	private static bool initialized;
	
	[SerializeField]
	private Sprite releaseLogo;

	[SerializeField]
	private Sprite demoLogo;

	[SerializeField]
	private Image logoImage;
	
	[SerializeField]
	private LocalizedText versionLabel;

	[SerializeField]
	private LocalizedText versionPostfixLabel;

	#region Member.

	private static BackgroundWindow _instance = null;

	#endregion
	
	#region Public properties.

	private static BackgroundWindow instance
	{
		get
		{
			if (_instance == null && ! initialized)
			{
				// The flag is set whether or not a window came back, so at most one load is tried
				// until DestroyWindow clears it.
				_instance = WindowsManager.LoadAndGet<BackgroundWindow>();
				initialized = true;
			}

			return _instance;
		}
	}

	public static bool IsInitialized
	{
		get { return initialized; }
	}

	public static bool IsVisible
	{
		// Checks initialized first, so _instance is only read after a load has been attempted.
		get { return initialized && _instance.visible; }
	}

	#endregion

	#region Protected methods.

	protected override void OnAwake()
	{
		base.OnAwake();
		
		if (logoImage != null)
		{
			logoImage.sprite = Defines.isDemo ? demoLogo : releaseLogo;
		}

		if (versionPostfixLabel != null)
		{
			versionPostfixLabel.gameObject.SetActive(Defines.isDebug);
		}
		
		// Debug builds get the "beta " prefix and other builds get "public beta ", each followed
		// by the application version.
		var versionPostfix = (Defines.isDebug ? "beta " : "public beta ") + Application.version;

		if (versionLabel != null)
		{
			versionLabel.AdditionalText = versionPostfix;
		}
	}

	#endregion
	
	#region Public methods.

	public static void ShowWindow()
	{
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
			// The flag is cleared before reading instance, but _instance is still set, so the
			// getter returns it without loading a new window.
			initialized = false;
			
			instance.DestroyNow();

			_instance = null;
		}
	}

	#endregion

	protected override void OnShow()
	{
		
	}

	protected override void OnHide()
	{
		
	}

	protected override void OnUpdate()
	{
		// OnUpdate runs only while the window is visible, so Cancel escapes only then.
		if (UniversalInput.GetKeyDown("Cancel"))
		{
			PlatformUtils.Escape();
		}
	}
}
