/*
 * Static facade over a single splash window that is loaded on first use and shows a logo, an
 * animated loading text and an optional random tutorial hint. ShowWindow with arguments runs Setup
 * before showing. OnUpdate then rebuilds the label each frame from the upper-cased localized
 * template plus zero to three dots. DestroyWindow clears the flag, so the next access loads a
 * fresh window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using System.Collections.Generic;

public class SplashWindow : BaseWindow
{
	private static SplashWindow _instance = null;
	private static bool initialized;
	private static SplashWindow instance
	{
		get
		{
			// The initialized flag stops repeated loading even when LoadAndGet returns null; only
			// DestroyWindow resets it.
			if (_instance == null && !initialized)
			{
				_instance = WindowsManager.LoadAndGet<SplashWindow>();
				initialized = true;
			}
			return _instance;
		}
	}

	public static bool IsInitialized { get { return initialized; } }
	/// <summary>
	/// Reads _instance directly, so it never triggers a load; it stays false until some call has
	/// gone through instance.
	/// </summary>
	public static bool IsVisible { get { return initialized && _instance.visible; } }

	[SerializeField] private Sprite releaseLogo = null;
	[SerializeField] private Sprite demoLogo = null;

	[SerializeField] private Image loadingImage = null;
	[SerializeField] private Text loadingLabel = null;
	[SerializeField] private LocalizedText tutorialLabel = null;

	private float curTime;
	private int counter;
	private string loadingTemplate = string.Empty;
	private string loadingString = string.Empty;
	private StringBuilder sb = new StringBuilder();
	private List<string> tutorialLocaleKeys = new List<string>();

	protected override void OnAwake()
	{
		base.OnAwake();

		if (loadingImage != null)
		{
			loadingImage.sprite = Defines.isDemo ? demoLogo : releaseLogo;
		}

		// Collects every locale key under the tutorial description prefix once, for Setup to pick
		// from at random.
		LocaleResources.GetKeysByPrefix("Tutorial/LoadingScreen/Description/", tutorialLocaleKeys);
	}

	public static void ShowWindow(Sprite sprite, bool showTutorial)
	{
		instance.Setup(sprite, showTutorial);
		instance.ShowNow();
	}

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
			initialized = false;
			instance.DestroyNow();
			_instance = null;
		}
	}

	protected override void OnShow() {}
	protected override void OnHide() {}

	private void Setup(Sprite sprite, bool showTutorial)
	{
		if (loadingImage != null)
		{
			// White leaves the sprite untinted when a tutorial is shown; black renders it fully
			// dark otherwise.
			loadingImage.color = showTutorial ? Color.white : Color.black;
		}
		
		if (loadingLabel != null)
		{
			loadingLabel.text = string.Empty;
		}

		loadingTemplate = LocaleResources.GetStringByName("UI/SplashWindow/LoadingText").ToUpperInvariant();

		if (tutorialLabel != null)
		{
			tutorialLabel.LocaleKey = showTutorial ? tutorialLocaleKeys.Random() : string.Empty;
		}
	}

	protected override void OnUpdate()
	{
		curTime += Time.deltaTime;

		// Every 0.25 s the dot count steps 0, 1, 2, 3 and then wraps to 0; any time past the
		// threshold is dropped rather than carried over.
		if (curTime >= 0.25f)
		{
			curTime = 0.0f;
			counter++;

			if (counter > 3)
			{
				counter = 0;
			}
		}

		if (loadingLabel != null)
		{
			loadingLabel.text = GetLoadingString();
		}
	}

	private string GetLoadingString()
	{
		// One builder is reused on every call; with counter at 2 the result is the template
		// followed by "..".
		sb.Remove(0, sb.Length);
		sb.Append(loadingTemplate);

		for (int i = 0; i < counter; i++)
		{
			sb.Append('.');
		}

		return sb.ToString();
	}
}
