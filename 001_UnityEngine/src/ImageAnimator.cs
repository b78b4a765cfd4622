using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary> Plays named sprite sequences on an Image: after a delay, frame by frame, looping or calling back (true) at the end. </summary>
public class ImageAnimator : MonoBehaviour
{
	[Serializable]
	public class Clip
	{
		public string name;
		public Sprite[] frames = new Sprite[0];
		public float frameRate = 12f;
		public bool loop = true;
	}

	[SerializeField] private Image image = null;
	[SerializeField] private Clip[] clips = new Clip[0];

	private Clip current;
	private float time;
	private Action<bool> onComplete;

	private void Awake()
	{
		if (image == null)
		{
			image = GetComponent<Image>();
		}
	}

	public bool Play(string clipName, Action<bool> onComplete)
	{
		return Play(clipName, 0f, onComplete);
	}

	/// <summary> Starts a clip by name; false if there is none. </summary>
	public bool Play(string clipName, float delay, Action<bool> onComplete)
	{
		current = Array.Find(clips, x => x.name == clipName);
		// Starting below zero holds frame 0 for the delay, because Update clamps negative frames
		// to 0.
		time = -delay;
		// An unknown name keeps no callback, so it is never called.
		this.onComplete = current != null ? onComplete : null;
		ShowFrame(0);
		return current != null;
	}

	/// <summary> Stops and shows the first frame of the first clip. </summary>
	public void Reset()
	{
		current = null;
		onComplete = null;
		time = 0f;
		if (image != null && clips.Length > 0 && clips[0].frames.Length > 0)
		{
			image.sprite = clips[0].frames[0];
		}
	}

	private void Update()
	{
		// An empty looping clip would hit a modulo by zero below. An empty one-shot clip ends on
		// its first Update.
		if (current == null || (current.frames.Length == 0 && current.loop))
		{
			return;
		}

		time += Time.deltaTime;
		int frame = Mathf.Max(0, Mathf.FloorToInt(time * current.frameRate));
		if (frame >= current.frames.Length && !current.loop)
		{
			ShowFrame(current.frames.Length - 1);
			current = null;
			// Cleared before the call so that a callback which starts another clip keeps that
			// clip's callback.
			Action<bool> callback = onComplete;
			onComplete = null;
			if (callback != null)
			{
				callback(true);
			}
			return;
		}
		ShowFrame(frame % current.frames.Length);
	}

	private void ShowFrame(int frame)
	{
		if (image != null && current != null && frame >= 0 && frame < current.frames.Length)
		{
			image.sprite = current.frames[frame];
		}
	}
}
