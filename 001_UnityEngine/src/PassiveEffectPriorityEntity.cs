/*
 * Maps a passive effect sequence id to an ordered array of passive effect types. It does not
 * derive from BaseEntity, so its record starts directly with the one-byte id.
 */
using System.IO;

public class PassiveEffectPriorityEntity : IDictionaryEntity<EPassiveEffectSequence>, System.ICloneable, IBinarySerializable {
	public PassiveEffectPriorityEntity() {
	}

	public EPassiveEffectSequence Id { get; set; }
	public EPassiveEffectType[] PassiveEffectTypes { get; set; }

	public virtual void Load(BinaryReader reader) {
		this.Id = (EPassiveEffectSequence)reader.ReadByte();
		this.PassiveEffectTypes = reader.ReadArray<EPassiveEffectType>();
	}

	public virtual void Save(BinaryWriter writer) {
		writer.Write((byte)this.Id);
		writer.Write(this.PassiveEffectTypes);
	}

	public object Clone() {
		// A shallow copy: the clone shares the same PassiveEffectTypes array, so changing an
		// element through one copy changes both.
		return MemberwiseClone();
	}
}
