/*
 * Gives every saved record a leading version number. Save writes the current actualVersion before
 * the subclass's fields, and Load reads it back first and logs an error if it is newer, so
 * subclasses call the base method before touching their own fields.
 */
using System.IO;
using System.Runtime.Serialization;

/// <summary> A saved record: writes its version first, then its fields. </summary>
public abstract class AbstractLoadInfo : IBinarySerializable
{
	protected static readonly Log4Unity logger = Log4Unity.GetLogger<AbstractLoadInfo>();

	[IgnoreDataMember]
	public abstract int actualVersion { get; }

	[IgnoreDataMember]
	public int version { get; private set; }

	public virtual void Load(BinaryReader reader)
	{
		version = reader.ReadInt32();
		if (version > actualVersion)
		{
			logger.Error(GetType().Name + " version " + version + " is newer than " + actualVersion);
		}
	}

	public virtual void Save(BinaryWriter writer)
	{
		version = actualVersion;
		writer.Write(actualVersion);
	}
}
