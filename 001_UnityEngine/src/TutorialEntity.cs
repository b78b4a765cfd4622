/*
 * Binary-serialized tutorial data. It holds a name key, a manual-invoke flag, the ids of
 * referenced tutorials, requirement elements, a stop-time flag and the image and text contents.
 * Load reads them in the same order that Save writes them.
 */
using System.IO;

public class TutorialEntity : BaseEntity {
	public TutorialEntity() {
	}

	public string NameLocaleKey { get; set; }
	public bool IsManualInvoke { get; set; }
	public int[] ReferencedTutorialIds { get; set; }
	public TutorialRequirementElement[] Requirements { get; set; }
	public bool StopTime { get; set; }
	public TutorialImageElement[] Contents { get; set; }

	public override void Load(BinaryReader reader) {
		base.Load(reader);

		this.NameLocaleKey = reader.ReadString();
		this.IsManualInvoke = reader.ReadBoolean();
		this.ReferencedTutorialIds = reader.ReadArray<int>();
		this.Requirements = reader.ReadArray<TutorialRequirementElement>();
		// This flag lies between two arrays, so it is reached only after the requirements array
		// has been read in full.
		this.StopTime = reader.ReadBoolean();
		this.Contents = reader.ReadArray<TutorialImageElement>();
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);

		writer.Write(this.NameLocaleKey);
		writer.Write(this.IsManualInvoke);
		writer.Write(this.ReferencedTutorialIds);
		writer.Write(this.Requirements);
		writer.Write(this.StopTime);
		writer.Write(this.Contents);
	}
}
