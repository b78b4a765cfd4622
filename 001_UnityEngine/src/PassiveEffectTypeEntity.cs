/*
 * Binary-serialized pairing of a passive effect type with the icon shown for its buff. The
 * one-byte type and then the icon name follow the base fields.
 */
using System.IO;

public class PassiveEffectTypeEntity : BaseEntity {
	public PassiveEffectTypeEntity() {
	}

	public EPassiveEffectType Type { get; set; }
	public string BuffIconName { get; set; }

	public override void Load(BinaryReader reader) {
		base.Load(reader);

		this.Type = (EPassiveEffectType)reader.ReadByte();
		this.BuffIconName = reader.ReadString();
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);

		writer.Write((byte)this.Type);
		writer.Write(this.BuffIconName);
	}
}
