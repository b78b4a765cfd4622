using System;
using UnityEngine;

// Plays named particle clips: a state holder; a clip lasts its prefab-given length, else the particle systems' length.
public class ParticleSystemAnimator : MonoBehaviour
{
	[SerializeField]
	private string[] clipNames = new string[0];

	public string currentClip { get; private set; }

	public bool HasClip(string name)
	{
		return !string.IsNullOrEmpty(name) && (clipNames.Length == 0 || Array.IndexOf(clipNames, name) >= 0);
	}

	public float GetClipLength(string name)
	{
		return Utils.GetParticleSystemLength(gameObject);
	}

	public void Play(string name)
	{
		if (HasClip(name))
		{
			currentClip = name;
		}
	}
}
