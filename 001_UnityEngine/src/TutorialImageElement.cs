/*
 * One tutorial page: an icon name and a text locale key, both defaulting to empty strings. The two
 * strings are serialized in a fixed order.
 */
using System.IO;

public class TutorialImageElement : IBinarySerializable {
	public TutorialImageElement() {
		this.IconName = string.Empty;
		this.TextLocaleKey = string.Empty;
	}

	public string IconName { get; set; }
	public string TextLocaleKey { get; set; }

	public void Load(BinaryReader reader) {
		this.IconName = reader.ReadString();
		this.TextLocaleKey = reader.ReadString();
	}

	public void Save(BinaryWriter writer) {
		writer.Write(this.IconName);
		writer.Write(this.TextLocaleKey);
	}
}
