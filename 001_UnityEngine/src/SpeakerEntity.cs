/*
 * Binary-serialized speaker data: a name locale key and an icon name, both defaulting to empty
 * strings, written after the base fields.
 */
using System.IO;

public class SpeakerEntity : BaseEntity {
	public SpeakerEntity() {
		this.NameLocaleKey = string.Empty;
		this.IconName = string.Empty;
	}

	public string NameLocaleKey { get; set; }
	public string IconName { get; set; }

	public override void Load(BinaryReader reader) {
		base.Load(reader);

		this.NameLocaleKey = reader.ReadString();
		this.IconName = reader.ReadString();
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);

		writer.Write(this.NameLocaleKey);
		writer.Write(this.IconName);
	}
}
