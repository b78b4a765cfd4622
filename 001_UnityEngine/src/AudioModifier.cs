using System;

/// <summary> A factor an open window puts on the music volume while it is shown. </summary>
public class AudioModifier
{
	public Type owner { get; private set; }
	public float volume { get; private set; }

	public AudioModifier(Type owner, float volume)
	{
		this.owner = owner;
		this.volume = volume;
	}
}
