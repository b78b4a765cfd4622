/*
 * Binary-serialized ability: an icon, name and description keys, a cooldown, and one nested effect
 * element. These follow the base fields.
 */
using System.IO;

public class RogueLikeAbilityEntity : BaseEntity {
	public RogueLikeAbilityEntity() {
	}

	public string IconName { get; set; }
	public string NameLocaleKey { get; set; }
	public string DescriptionLocaleKey { get; set; }
	public int Cooldown { get; set; }
	public RogueLikeAbilityEffectElement Effect { get; set; }

	public override void Load(BinaryReader reader) {
		base.Load(reader);

		this.IconName = reader.ReadString();
		this.NameLocaleKey = reader.ReadString();
		this.DescriptionLocaleKey = reader.ReadString();
		this.Cooldown = reader.ReadInt32();
		// The effect is read as a nested serializable element after the cooldown. Save writes it
		// in the same position, so the effect's own layout is embedded inside this record.
		this.Effect = reader.ReadSerializable<RogueLikeAbilityEffectElement>();
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);

		writer.Write(this.IconName);
		writer.Write(this.NameLocaleKey);
		writer.Write(this.DescriptionLocaleKey);
		writer.Write(this.Cooldown);
		writer.Write(this.Effect);
	}
}
