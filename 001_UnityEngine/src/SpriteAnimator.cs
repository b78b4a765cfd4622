using System;
using UnityEngine;

// Older sprite clip player used by some VFX and projectiles: a state holder with clip lengths from the prefab's fields.
public class SpriteAnimator : MonoBehaviour
{
	[SerializeField]
	private string[] clipNames = new string[0];
	[SerializeField]
	private float[] clipLengths = new float[0];

	public bool flipped { get; private set; }
	public string currentClip { get; private set; }

	public bool Contains(string name)
	{
		return !string.IsNullOrEmpty(name) && (clipNames.Length == 0 || Array.IndexOf(clipNames, name) >= 0);
	}

	public float GetLength(string name)
	{
		int idx = Array.IndexOf(clipNames, name);
		return idx >= 0 && idx < clipLengths.Length && clipLengths[idx] > 0f ? clipLengths[idx] : SpriteAnimator3000.DEFAULT_CLIP_LENGTH;
	}

	public void Play(string name)
	{
		if (Contains(name))
		{
			currentClip = name;
		}
	}

	public void Flip(bool value)
	{
		flipped = value;
	}

	public void Reset()
	{
		currentClip = null;
		flipped = false;
	}
}
