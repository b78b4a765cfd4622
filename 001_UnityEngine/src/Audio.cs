/*
 * Wraps an AudioSource and destroys its game object when playback ends. Stop does this at once;
 * Update does it on the first frame after Play when a non-looping clip is no longer playing. With
 * destroyOnStop false the object is left in place.
 */
using UnityEngine;

/// <summary> A playing sound: an AudioSource that destroys its object when it stops, unless told to stay. </summary>
[RequireComponent(typeof(AudioSource))]
public class Audio : MonoBehaviour
{
	public bool destroyOnStop = true;

	private AudioSource source;
	private bool playing;

	private AudioSource Source
	{
		get
		{
			if (source == null)
			{
				// The source is fetched, or added if absent, on first use.
				source = gameObject.AddOrGetComponent<AudioSource>();
			}
			return source;
		}
	}

	public AudioClip clip { get { return Source.clip; } set { Source.clip = value; } }
	public bool loop { get { return Source.loop; } set { Source.loop = value; } }
	public float volume { get { return Source.volume; } set { Source.volume = value; } }
	public float length { get { return clip != null ? clip.length : 0f; } }

	public void Play()
	{
		Source.Play();
		playing = true;
	}

	public void Stop()
	{
		Source.Stop();
		playing = false;
		if (destroyOnStop)
		{
			DestroySelf();
		}
	}

	private void Update()
	{
		if (playing && !Source.loop && !Source.isPlaying)
		{
			playing = false;
			if (destroyOnStop)
			{
				DestroySelf();
			}
		}
	}

	public void DestroySelf()
	{
		Destroy(gameObject);
	}
}
