/*
 * One sinmeter level: the level number, a sinmeter value, an icon name and the global buff
 * modifiers it applies. These are serialized after the base fields.
 */
using System.IO;

public class SinmeterRateEntity : BaseEntity {
	/// <summary>
	/// A public field rather than a property, but it is still serialized, as the last value.
	/// </summary>
	public GlobalBuffModifierElement[] Buffs;

	public SinmeterRateEntity() {
	}

	public int Level { get; set; }
	public int Sinmeter { get; set; }
	public string IconName { get; set; }

	public override void Load(BinaryReader reader) {
		base.Load(reader);

		this.Level = reader.ReadInt32();
		this.Sinmeter = reader.ReadInt32();
		this.IconName = reader.ReadString();
		this.Buffs = reader.ReadArray<GlobalBuffModifierElement>();
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);

		writer.Write(this.Level);
		writer.Write(this.Sinmeter);
		writer.Write(this.IconName);
		writer.Write(this.Buffs);
	}
}
