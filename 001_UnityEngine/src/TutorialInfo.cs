/*
 * Stores the ids of completed tutorials as a set, written after the base data in the binary save.
 * Load reads in the same order that Save writes.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

/// <summary> The tutorials the gamer has seen, by id. </summary>
public class TutorialInfo : AbstractLoadInfo
{
	[IgnoreDataMember]
	public override int actualVersion { get { return 1; } }

	public HashSet<int> completedIds { get; private set; }

	public TutorialInfo()
	{
		completedIds = new HashSet<int>();
	}

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		// Replaces the set instead of filling it.
		completedIds = reader.ReadHashSet<int>();
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(completedIds);
	}

	public void Default()
	{
		completedIds.Clear();
	}
}
