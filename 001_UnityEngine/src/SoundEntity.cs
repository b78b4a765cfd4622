/*
 * Audio entity that adds no fields of its own. Load and Save only delegate to the base, so its
 * record matches BaseAudioEntity's.
 */
using System.IO;

public class SoundEntity : BaseAudioEntity {
	public SoundEntity() {
	}

	public override void Load(BinaryReader reader) {
		base.Load(reader);
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);
	}
}
