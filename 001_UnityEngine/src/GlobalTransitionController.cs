/*
 * Starts a half-second fade timer whenever LoadSceneController reports a loaded scene and counts
 * it down in unscaled time. When the timer reaches zero, it calls onFadingCompleted once and
 * clears it. IsFading is true while the timer runs.
 */
using System;
using UnityEngine;

public class GlobalTransitionController : MonoBehaviour
{
	private static GlobalTransitionController instance = null;

	public static Action onFadingCompleted = null;

	private float fadingTime = 0F;

	public static bool IsFading
	{
		get { return instance != null && instance.fadingTime > 0F; }
	}

	private void Awake()
	{
		instance = this;
		LoadSceneController.onSceneLoaded += OnSceneLoaded;
	}

	private void OnDestroy()
	{
		LoadSceneController.onSceneLoaded -= OnSceneLoaded;
	}

	private void OnSceneLoaded(string sceneName)
	{
		fadingTime = 0.5F;
	}

	private void Update()
	{
		if (fadingTime <= 0F)
		{
			return;
		}

		fadingTime -= Time.unscaledDeltaTime;
		if (fadingTime <= 0F && onFadingCompleted != null)
		{
			// Cleared before the call, so a callback that sets a new onFadingCompleted keeps it
			// for the next fade.
			Action callback = onFadingCompleted;
			onFadingCompleted = null;
			callback();
		}
	}
}
