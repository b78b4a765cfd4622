/*
 * Tracks which named clip plays and since when, with clip lengths read from two parallel
 * serialized arrays. Play records the start time and an optional callback, and Update fires that
 * callback once after the clip's length has passed.
 */
using System;
using UnityEngine;

// Sprite clip player: keeps the playing clip and its time; clip lengths come from the prefab's fields, else a default.
public class SpriteAnimator3000 : MonoBehaviour
{
	public const float DEFAULT_CLIP_LENGTH = 0.5f;

	[SerializeField]
	private string[] clipNames = new string[0];
	[SerializeField]
	private float[] clipLengths = new float[0];

	private float startTime;
	private Action onComplete;

	public bool flipX { get; set; }
	public bool flipY { get; set; }
	public string currentClip { get; private set; }

	public float normalizedTime
	{
		// Wraps the elapsed time into 0..1 of one clip length; for example, 1.2 s into a 0.5 s
		// clip gives 0.4.
		get { return string.IsNullOrEmpty(currentClip) ? 0f : Mathf.Repeat((Time.time - startTime) / GetClipLength(currentClip), 1f); }
	}

	public bool HasClip(string name)
	{
		// An empty name list accepts any non-empty name.
		return !string.IsNullOrEmpty(name) && (clipNames.Length == 0 || Array.IndexOf(clipNames, name) >= 0);
	}

	public float GetClipLength(string name)
	{
		int idx = Array.IndexOf(clipNames, name);
		// Uses the default when the name is absent, its length slot is missing, or the stored
		// length is not positive.
		return idx >= 0 && idx < clipLengths.Length && clipLengths[idx] > 0f ? clipLengths[idx] : DEFAULT_CLIP_LENGTH;
	}

	public bool Play(string name)
	{
		return Play(name, null);
	}

	public bool Play(string name, Action callback)
	{
		if (!HasClip(name))
		{
			return false;
		}
		currentClip = name;
		startTime = Time.time;
		onComplete = callback;
		return true;
	}

	private void Update()
	{
		if (onComplete != null && Time.time - startTime >= GetClipLength(currentClip))
		{
			var callback = onComplete;
			// The field is cleared before the call, so a callback that starts a new Play keeps its
			// own new callback.
			onComplete = null;
			callback();
		}
	}
}
