/*
 * Binary-serialized race data: a name locale key and the phrases used on damage, written after the
 * base fields.
 */
using System.IO;

public class RaceEntity : BaseEntity {
	public RaceEntity() {
		this.NameLocaleKey = string.Empty;
		// Defaults to an empty array rather than null, so code that walks the phrases works before
		// Load.
		this.PhrasesDamaged = new string[0];
	}

	public string NameLocaleKey { get; set; }
	public string[] PhrasesDamaged { get; set; }

	public override void Load(BinaryReader reader) {
		base.Load(reader);

		this.NameLocaleKey = reader.ReadString();
		this.PhrasesDamaged = reader.ReadArray<string>();
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);

		writer.Write(this.NameLocaleKey);
		writer.Write(this.PhrasesDamaged);
	}
}
