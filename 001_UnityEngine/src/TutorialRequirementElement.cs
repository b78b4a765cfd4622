/*
 * One tutorial requirement: a type and a count, plus one field for each requirement kind, grouped
 * by the prefix in their names. Every field is written whatever the type is, so each record has a
 * fixed size. The count is four bytes and each of the four enums is one byte.
 */
using System.IO;

public class TutorialRequirementElement : IBinarySerializable {
	public TutorialRequirementElement() {
	}

	public ETutorialRequirementType requirementType { get; set; }
	public int count { get; set; }
	public EGlobalStateType stateActivations_stateType { get; set; }
	public ERogueLikeTileType rogueLikeTypes_type { get; set; }
	public ECustomTriggerType customTriggers_type { get; set; }

	public void Load(BinaryReader reader) {
		this.requirementType = (ETutorialRequirementType)reader.ReadByte();
		this.count = reader.ReadInt32();
		// Each of these enums is cast to one byte, so its values must lie in 0–255 to round-trip.
		this.stateActivations_stateType = (EGlobalStateType)reader.ReadByte();
		this.rogueLikeTypes_type = (ERogueLikeTileType)reader.ReadByte();
		this.customTriggers_type = (ECustomTriggerType)reader.ReadByte();
	}

	public void Save(BinaryWriter writer) {
		writer.Write((byte)this.requirementType);
		writer.Write(this.count);
		writer.Write((byte)this.stateActivations_stateType);
		writer.Write((byte)this.rogueLikeTypes_type);
		writer.Write((byte)this.customTriggers_type);
	}
}
