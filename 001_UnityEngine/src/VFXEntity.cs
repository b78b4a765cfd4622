/*
 * Binary-serialized visual effect data: a prefab name, an animation name, a flag for flipping by
 * side and an integer configuration mask. The strings default to empty. The values are serialized
 * in that order after the base fields.
 */
using System.IO;

public class VFXEntity : BaseEntity {
	public VFXEntity() {
		this.PrefabName = string.Empty;
		this.AnimationName = string.Empty;
	}

	public string PrefabName { get; set; }
	public string AnimationName { get; set; }
	public bool FlipBySide { get; set; }
	public int ConfigurationMask { get; set; }

	public override void Load(BinaryReader reader) {
		base.Load(reader);

		this.PrefabName = reader.ReadString();
		this.AnimationName = reader.ReadString();
		this.FlipBySide = reader.ReadBoolean();
		this.ConfigurationMask = reader.ReadInt32();
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);

		writer.Write(this.PrefabName);
		writer.Write(this.AnimationName);
		writer.Write(this.FlipBySide);
		writer.Write(this.ConfigurationMask);
	}
}
