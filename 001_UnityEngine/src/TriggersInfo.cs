/*
 * Keeps one TriggerInfo for each ECustomTriggerType value, each holding an optional callback that
 * Invoke runs if it is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

public class TriggerInfo
{
	/// <summary>
	/// Ignored by data-contract serialization, so a deserialized TriggerInfo has no callback.
	/// </summary>
	[IgnoreDataMember]
	public Action onTriggered;

	public void Invoke()
	{
		if ( onTriggered != null )
		{
			onTriggered();
		}
	}
}

public class TriggersInfo
{
	public Dictionary< ECustomTriggerType, TriggerInfo > dict;

	public TriggersInfo()
	{
		dict = new Dictionary< ECustomTriggerType, TriggerInfo >();
		foreach ( ECustomTriggerType type in Enum.GetValues( typeof( ECustomTriggerType ) ) )
		{
			dict.Add( type, new TriggerInfo() );
		}
	}

	/// <summary>
	/// Returns false only when the type has no entry in the public dict.
	/// </summary>
	public bool Invoke( ECustomTriggerType type )
	{
		TriggerInfo info = Get( type );
		if ( info == null )
		{
			return false;
		}
		info.Invoke();
		return true;
	}

	public TriggerInfo Get( ECustomTriggerType type )
	{
		TriggerInfo info = null;
		if ( dict.TryGetValue( type, out info ) )
		{
			return info;
		}
		return null;
	}
}
