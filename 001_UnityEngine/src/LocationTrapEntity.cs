/*
 * Binary-serialized trap data: a name locale key, an event icon name and an array of action
 * elements. These follow the base fields, and Load and Save use the same order.
 */
using System.IO;

public class LocationTrapEntity : BaseEntity {
	public LocationTrapEntity() {
		// Empty strings give a fresh instance non-null values for Save, since
		// BinaryWriter.Write(string) rejects null. Elements stays null until it is loaded or set.
		this.NameLocaleKey = string.Empty;
		this.EventIconName = string.Empty;
	}

	public string NameLocaleKey { get; set; }
	public string EventIconName { get; set; }
	public ActionElement[] Elements { get; set; }

	public override void Load(BinaryReader reader) {
		base.Load(reader);

		this.NameLocaleKey = reader.ReadString();
		this.EventIconName = reader.ReadString();
		this.Elements = reader.ReadArray<ActionElement>();
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);

		writer.Write(this.NameLocaleKey);
		writer.Write(this.EventIconName);
		writer.Write(this.Elements);
	}
}
