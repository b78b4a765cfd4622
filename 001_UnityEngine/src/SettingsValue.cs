using System;
using System.Collections.Generic;

/// <summary> One user setting: its value and who listens for changes. </summary>
public class SettingsValue<T>
{
	private T current;

	public Action<T> onValueChanged;

	public SettingsValue(T value)
	{
		current = value;
	}

	public T value
	{
		get { return current; }
		set
		{
			if (EqualityComparer<T>.Default.Equals(current, value))
			{
				return;
			}
			current = value;
			if (onValueChanged != null)
			{
				onValueChanged(value);
			}
		}
	}
}
