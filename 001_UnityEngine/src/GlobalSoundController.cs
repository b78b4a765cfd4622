using System.Collections.Generic;
using UnityEngine;

/// <summary> Plays the game's sounds (SoundEntity by id or name, or a clip) at the sound volume of the settings. </summary>
public class GlobalSoundController : MonoBehaviour
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<GlobalSoundController>();

	private static GlobalSoundController instance = null;
	private static readonly Dictionary<string, SoundEntity> soundsByName = new Dictionary<string, SoundEntity>();

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static void Load()
	{
		soundsByName.Clear();
		foreach (SoundEntity entity in GameDictionaries.GetAllDictionaryObjects<int, SoundEntity>())
		{
			if (entity != null)
			{
				soundsByName[entity.Name] = entity;
			}
		}
	}

	/// <summary> Plays the sound and returns its length in seconds; 0 when there is none (id 0 means no sound). </summary>
	public static float PlaySound(int soundId)
	{
		if (soundId <= 0)
		{
			return 0f;
		}
		SoundEntity entity = GameDictionaries.GetEntityById<int, SoundEntity>(soundId);
		if (entity == null)
		{
			logger.Error("PlaySound: " + TypeOf<SoundEntity>.Name + " is null by id=" + soundId);
			return 0f;
		}
		return Play(Create(entity));
	}

	public static float PlaySound(string soundName)
	{
		return Play(Instantiate(soundName));
	}

	public static float PlayCustomSound(AudioClip clip)
	{
		if (clip == null)
		{
			return 0f;
		}
		Audio audio = CreateAudio(clip.name);
		audio.clip = clip;
		return Play(audio);
	}

	/// <summary> A sound object by SoundEntity name, not yet playing, at the sound volume. </summary>
	public static Audio Instantiate(string soundName)
	{
		SoundEntity entity;
		if (!soundsByName.TryGetValue(soundName, out entity))
		{
			logger.Error("Instantiate: no " + TypeOf<SoundEntity>.Name + " with name=" + soundName);
			return null;
		}
		return Create(entity);
	}

	/// <summary> A sound object for a sound or music entity: its prefab, or a new object with its clip. </summary>
	public static Audio Create(BaseAudioEntity entity)
	{
		Audio audio = null;
		if (entity.UsePrefabName)
		{
			GameObject prefab = Resources.Load<GameObject>(entity.PrefabName);
			if (prefab != null)
			{
				audio = Object.Instantiate(prefab).AddOrGetComponent<Audio>();
			}
		}
		if (audio == null)
		{
			audio = CreateAudio(entity.Name);
			audio.clip = Resources.Load<AudioClip>(entity.Name);
		}
		audio.volume = GlobalSettingsController.current.SoundVolume.value;
		return audio;
	}

	private static Audio CreateAudio(string name)
	{
		Audio audio = new GameObject("Audio " + name).AddComponent<Audio>();
		audio.volume = GlobalSettingsController.current.SoundVolume.value;
		return audio;
	}

	private static float Play(Audio audio)
	{
		if (audio == null)
		{
			return 0f;
		}
		if (instance != null)
		{
			audio.transform.SetParent(instance.transform, false);
		}
		audio.Play();
		return audio.length;
	}
}
