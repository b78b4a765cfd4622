/*
 * One ability effect stored as a flat record. It holds fields for every effect kind, grouped by
 * the prefix in their names. All fields are written whatever effectType is, so the record's length
 * changes only with the action array. Load must read the fields in the exact order Save writes
 * them.
 */
using System.IO;

public class RogueLikeAbilityEffectElement : IBinarySerializable {
	public RogueLikeAbilityEffectElement() {
	}

	public ERogueLikeAbilityEffectType effectType { get; set; }
	public int showTilesOfInterest_radius { get; set; }
	public int showTilesOfInterest_vfxId { get; set; }
	public int showTilesOfInterest_soundId { get; set; }
	public ActionElement[] instantActions_elements { get; set; }
	public float damageBattle_damagePercent01 { get; set; }
	/// <summary>
	/// A single byte, so the count is limited to 0–255.
	/// </summary>
	public byte damageBattle_targetsCount { get; set; }
	public int damageBattle_soundId { get; set; }

	public void Load(BinaryReader reader) {
		this.effectType = (ERogueLikeAbilityEffectType)reader.ReadByte();
		this.showTilesOfInterest_radius = reader.ReadInt32();
		this.showTilesOfInterest_vfxId = reader.ReadInt32();
		this.showTilesOfInterest_soundId = reader.ReadInt32();
		// The only variable-length field. Everything after it is located only by reading this
		// array first.
		this.instantActions_elements = reader.ReadArray<ActionElement>();
		// A four-byte float that sits between the array and the targets count.
		this.damageBattle_damagePercent01 = reader.ReadSingle();
		this.damageBattle_targetsCount = reader.ReadByte();
		this.damageBattle_soundId = reader.ReadInt32();
	}

	public void Save(BinaryWriter writer) {
		writer.Write((byte)this.effectType);
		writer.Write(this.showTilesOfInterest_radius);
		writer.Write(this.showTilesOfInterest_vfxId);
		writer.Write(this.showTilesOfInterest_soundId);
		writer.Write(this.instantActions_elements);
		writer.Write(this.damageBattle_damagePercent01);
		writer.Write(this.damageBattle_targetsCount);
		writer.Write(this.damageBattle_soundId);
	}
}
