/*
 * Usable item data added to the base item record: the usable type, the action elements it runs and
 * a target permissions mask. Load mirrors Save's order.
 */
using System.IO;

public class UsableItemEntity : BaseItemEntity {
	public UsableItemEntity() {
	}

	public EUsableItemType UsableType { get; set; }
	public ActionElement[] Elements { get; set; }
	public int TargetPermissionsMask { get; set; }

	public override void Load(BinaryReader reader) {
		base.Load(reader);

		this.UsableType = (EUsableItemType)reader.ReadByte();
		this.Elements = reader.ReadArray<ActionElement>();
		// Stored as a 32-bit int, so the mask holds at most 32 flag bits.
		this.TargetPermissionsMask = reader.ReadInt32();
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);

		writer.Write((byte)this.UsableType);
		writer.Write(this.Elements);
		writer.Write(this.TargetPermissionsMask);
	}
}
