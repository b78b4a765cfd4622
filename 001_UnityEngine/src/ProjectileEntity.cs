/*
 * Binary-serialized projectile data: a prefab name and three names for the born, living and death
 * phases, followed by a SeekDirection flag. The constructor empties the strings so Save has
 * non-null values. The flag is written last and read last.
 */
using System.IO;

public class ProjectileEntity : BaseEntity {
	public ProjectileEntity() {
		this.PrefabName = string.Empty;
		this.BornName = string.Empty;
		this.LivingName = string.Empty;
		this.DeathName = string.Empty;
	}

	public string PrefabName { get; set; }
	public string BornName { get; set; }
	public string LivingName { get; set; }
	public string DeathName { get; set; }
	public bool SeekDirection { get; set; }

	public override void Load(BinaryReader reader) {
		base.Load(reader);

		this.PrefabName = reader.ReadString();
		this.BornName = reader.ReadString();
		this.LivingName = reader.ReadString();
		this.DeathName = reader.ReadString();
		this.SeekDirection = reader.ReadBoolean();
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);

		writer.Write(this.PrefabName);
		writer.Write(this.BornName);
		writer.Write(this.LivingName);
		writer.Write(this.DeathName);
		writer.Write(this.SeekDirection);
	}
}
