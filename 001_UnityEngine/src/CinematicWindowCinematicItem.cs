/*
 * Plays a cinematic made of screens, each a list of frames, as one coroutine. Every frame of a
 * screen is faded in, given a subtitle and played in turn, then all of that screen's frames are
 * faded out before the next screen starts. Awake hides every frame and the subtitles so nothing
 * shows before Play. SetupItem must be called first, because its canvas and scaler are handed on
 * to each frame. The optional callback runs after the last screen and the ending wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CinematicWindowCinematicItem : AbstractUIItem
{
	[SerializeField] private Text subtitlesLabel;
	[SerializeField] private CanvasGroup subtitlesCanvasGroup;

	[SerializeField] private float timeScale = 1f;
	[SerializeField] private float startDuration = 2f;
	[SerializeField] private float transitionDuration = 1f;
	[SerializeField] private float textDurationPerLetter = 0.02f;
	[SerializeField] private float sfxDelay;
	[SerializeField] private float endingDuration = 2f;
	[SerializeField] private AudioSource sfxAudio;
	[SerializeField] private List<CinematicScreenAssets> screens;

	private Canvas canvas;
	private CanvasScaler canvasScaler;
	private Coroutine coroutine;

	private const float MIN_TEXT_DURATION = 1.25f;

	[Serializable]
	public struct CinematicFrameAssets
	{
		[SerializeField] public CinematicWindowFrameItem frame;
		[SerializeField] public float AnimDuration;
		[SerializeField] public string LocaleKeyName;
		[SerializeField] public AudioClip VoiceOverRussian;
		[SerializeField] public AudioClip VoiceOverEnglish;
		[SerializeField] public List<AudioClip> CustomAudioClips;

		/// <summary>
		/// Any language other than ru_RU, including ones not listed, falls back to the English
		/// clip.
		/// </summary>
		public AudioClip GetVoiceOver(ELanguage language)
		{
			switch (language)
			{
				case ELanguage.ru_RU:
					return VoiceOverRussian;

				case ELanguage.en_US:
				default:
					return VoiceOverEnglish;
			}
		}

		/// <summary>
		/// Returns 0 when no clip is assigned for that language, so the frame duration then comes
		/// from the text length or the minimum.
		/// </summary>
		public float GetVoiceOverLength(ELanguage language)
		{
			AudioClip clip = GetVoiceOver(language);
			return clip != null ? clip.length : 0f;
		}
	}

	[Serializable]
	public struct CinematicScreenAssets
	{
		[SerializeField] public List<CinematicFrameAssets> frames;
	}

	protected override void Awake()
	{
		base.Awake();

		// Stops the effect source so that it waits for PlayCoroutine, which starts it after the
		// opening delay.
		if (sfxAudio != null)
		{
			sfxAudio.playOnAwake = false;
			if (sfxAudio.isPlaying)
			{
				sfxAudio.Stop();
			}
		}

		for (int z = 0; z < screens.Count; z++)
		{
			CinematicScreenAssets screenAssets = screens[z];
			for (int i = 0; i < screenAssets.frames.Count; i++)
			{
				CinematicFrameAssets frameAssets = screenAssets.frames[i];
				CinematicWindowFrameItem frame = frameAssets.frame;
				if (frame == null)
				{
					continue;
				}

				frame.Hide();
			}
		}

		if (subtitlesCanvasGroup != null)
		{
			subtitlesCanvasGroup.alpha = 0f;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Stopping the coroutine here means the callback of an unfinished run is never invoked.
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
			coroutine = null;
		}

		canvas = null;
		canvasScaler = null;
	}

	public void SetupItem(Canvas canvas, CanvasScaler canvasScaler)
	{
		this.canvas       = canvas;
		this.canvasScaler = canvasScaler;
	}

	/// <summary>
	/// Only one run at a time: returns false without queuing while a run is active. The field is
	/// cleared only after the callback, so calling Play from inside the callback also returns
	/// false.
	/// </summary>
	public bool Play(List<AudioClip> frameDrawSounds, List<AudioClip> frameHideSounds, Action callback)
	{
		if (coroutine != null)
		{
			return false;
		}

		coroutine = StartCoroutine(PlayCoroutine(frameDrawSounds, frameHideSounds, callback));
		return true;
	}

	private IEnumerator PlayCoroutine(List<AudioClip> frameDrawSounds, List<AudioClip> frameHideSounds, Action callback)
	{
		var latch = new CountdownLatch();
		latch.Watch();

		// The opening and ending waits are not multiplied by timeScale, unlike the frame
		// transitions and play times.
		yield return new WaitForSeconds(startDuration);

		if (sfxAudio != null && sfxAudio.clip != null)
		{
			sfxAudio.PlayDelayed(sfxDelay);
		}

		for (int z = 0; z < screens.Count; z++)
		{
			CinematicScreenAssets screenAssets = screens[z];
			for (int i = 0; i < screenAssets.frames.Count; i++)
			{
				CinematicFrameAssets frameAssets = screenAssets.frames[i];
				CinematicWindowFrameItem frame = frameAssets.frame;
				if (frame == null)
				{
					continue;
				}

				AudioClip drawSound = frameDrawSounds.Random();
				List<AudioClip> customAudioClips = frameAssets.CustomAudioClips;
				AudioClip voiceoverClip = frameAssets.GetVoiceOver(LocaleResources.Language);
				float voiceoverDuration = frameAssets.GetVoiceOverLength(ELanguage.ru_RU);
				int maxSymbolsInLanguages = LocaleResources.GetMaxSymbolsCount(frameAssets.LocaleKeyName);
				float textDuration = maxSymbolsInLanguages * textDurationPerLetter;
				string localizedString = LocaleResources.GetStringByName(frameAssets.LocaleKeyName).ToUpperInvariant();

				// Each frame stays up for the longest of 1.25 s, the voice-over length measured on
				// the ru_RU clip, and letters times textDurationPerLetter. For example, 100
				// letters at 0.02 give 2 s, so a 3.1 s clip sets 3.1 s.
				float duration = Mathf.Max(MIN_TEXT_DURATION, voiceoverDuration, textDuration);

				frame.SetupItem(canvas, canvasScaler);

				yield return frame.FadeIn(transitionDuration * timeScale);
				// Subtitle fades last a fixed 0.5 s and are not scaled by timeScale.
				yield return SubtitlesFadeIn(0.5f, localizedString);
				yield return frame.Play(frameAssets.AnimDuration * timeScale, duration * timeScale, drawSound, voiceoverClip, customAudioClips);
				yield return SubtitlesFadeOut(0.5f);
			}

			// Frames are faded out only after every frame of the screen has played, one at a time
			// in list order, each with a hide sound picked from frameHideSounds by Random.
			for (int i = 0; i < screenAssets.frames.Count; i++)
			{
				AudioClip hideSound = frameHideSounds.Random();
				CinematicFrameAssets frameAssets = screenAssets.frames[i];
				CinematicWindowFrameItem frame = frameAssets.frame;
				if (frame == null)
				{
					continue;
				}

				yield return frame.FadeOut(transitionDuration * timeScale, hideSound);
			}
		}

		yield return new WaitForSeconds(endingDuration);

		if (callback != null)
		{
			callback();
		}

		coroutine = null;

		float latchTime;
		latch.Cancel(out latchTime);

		logger.Debug("Play: cinematic time is " + latchTime.ToString("n2") + " seconds");
	}

	private IEnumerator SubtitlesFadeIn(float duration, string text)
	{
		if (subtitlesLabel != null)
		{
			subtitlesLabel.text = text;
		}

		yield return Enumerators.LerpCoroutine<float>(0f, 1f, duration, Mathf.Lerp, (x) =>
		{
			if (subtitlesCanvasGroup != null)
			{
				subtitlesCanvasGroup.alpha = x;
			}
		});
	}

	private IEnumerator SubtitlesFadeOut(float duration)
	{
		yield return Enumerators.LerpCoroutine<float>(1f, 0f, duration, Mathf.Lerp, (x) =>
		{
			if (subtitlesCanvasGroup != null)
			{
				subtitlesCanvasGroup.alpha = x;
			}
		});

		if (subtitlesLabel != null)
		{
			// The text is cleared only after the fade, so it stays readable while fading.
			subtitlesLabel.text = string.Empty;
		}
	}
}
