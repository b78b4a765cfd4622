/*
 * Keeps one looping Audio for the current music under a persistent object. Each frame, Update
 * polls GlobalSequenceController and, when the state id differs from the last one seen, plays the
 * first enabled MusicEntity based on that state. PlayMusic picks music by id instead and records
 * the state, so Update does not replace that music. The volume is MusicVolume times every
 * AudioModifier. It is recomputed when the modifiers change or, once Load has subscribed, when the
 * setting changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary> Plays the music of the current global state (MusicEntity based on the state) or the one asked for,
/// at the music volume of the settings times the modifiers of open windows. </summary>
public class GlobalMusicController : MonoBehaviour
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<GlobalMusicController>();

	private static GlobalMusicController instance = null;

	private readonly List<AudioModifier> modifiers = new List<AudioModifier>();
	private Audio audio;
	private MusicEntity entity;
	/// <summary>
	/// The state whose music was chosen last; Update compares against it so the music changes only
	/// on a state change.
	/// </summary>
	private EGlobalStateType state;

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	private void OnDestroy()
	{
		GlobalSettingsController.current.MusicVolume.onValueChanged -= OnVolumeChanged;
	}

	public static void Load()
	{
		if (instance == null)
		{
			return;
		}
		// Removing before adding keeps a repeated Load from subscribing the handler twice.
		GlobalSettingsController.current.MusicVolume.onValueChanged -= instance.OnVolumeChanged;
		GlobalSettingsController.current.MusicVolume.onValueChanged += instance.OnVolumeChanged;
	}

	private void Update()
	{
		IGlobalState current = GlobalSequenceController.GetCurrentState();
		if (current != null && current.id != state)
		{
			state = current.id;
			Play(FindStateMusic(state));
		}
	}

	/// <summary> Plays the music by id in the state, or the state's own music when there is no such music. </summary>
	public static void PlayMusic(EGlobalStateType state, int musicId)
	{
		if (instance == null)
		{
			return;
		}
		// An id of zero or less means no particular music, so the state's own music is used
		// without logging an error.
		MusicEntity music = musicId > 0 ? GameDictionaries.GetEntityById<int, MusicEntity>(musicId) : null;
		if (music == null || !music.IsEnabled)
		{
			if (musicId > 0)
			{
				logger.Error("PlayMusic: no enabled " + TypeOf<MusicEntity>.Name + " with id=" + musicId);
			}
			music = FindStateMusic(state);
		}
		// Recording the state here stops the next Update from seeing a change and swapping in the
		// state's own music.
		instance.state = state;
		instance.Play(music);
	}

	public static void AddAudioModifier(AudioModifier modifier)
	{
		if (instance != null && !instance.modifiers.Contains(modifier))
		{
			instance.modifiers.Add(modifier);
			instance.UpdateVolume();
		}
	}

	public static void RemoveAudioModifier(AudioModifier modifier)
	{
		if (instance != null && instance.modifiers.Remove(modifier))
		{
			instance.UpdateVolume();
		}
	}

	private static MusicEntity FindStateMusic(EGlobalStateType state)
	{
		foreach (MusicEntity music in GameDictionaries.GetAllDictionaryObjects<int, MusicEntity>())
		{
			// Has(state) tests the flag, so one entity can serve several states; the first match
			// in dictionary order wins.
			if (music != null && music.IsEnabled && music.IsBasedOnGlobalStateType && music.GlobalStateType.Has(state))
			{
				return music;
			}
		}
		return null;
	}

	private void Play(MusicEntity music)
	{
		// The same music marked IsContinuePlaying keeps the running audio instead of restarting it
		// from the beginning.
		if (music != null && entity != null && music.Id == entity.Id && audio != null && music.IsContinuePlaying)
		{
			return;
		}
		if (audio != null)
		{
			audio.DestroySelf();
			audio = null;
		}
		entity = music;
		if (music == null)
		{
			return;
		}
		audio = GlobalSoundController.Create(music);
		audio.transform.SetParent(transform, false);
		audio.loop = true;
		audio.destroyOnStop = false;
		// Create set the sound volume; UpdateVolume replaces it with the music volume before
		// playback starts.
		UpdateVolume();
		audio.Play();
	}

	private void OnVolumeChanged(float volume01)
	{
		UpdateVolume();
	}

	private void UpdateVolume()
	{
		if (audio == null)
		{
			return;
		}
		float volume = GlobalSettingsController.current.MusicVolume.value;
		for (int i = 0; i < modifiers.Count; i++)
		{
			// Example: music 0.8 with two modifiers of 0.5 gives 0.8 × 0.5 × 0.5 = 0.2.
			volume *= modifiers[i].volume;
		}
		audio.volume = volume;
	}
}
