/*
 * Audio entity that adds music flags after the BaseAudioEntity fields. The flags say whether
 * playback is tied to a global state type, whether the track is enabled and whether it continues
 * playing. Load mirrors the order used by Save.
 */
using System.IO;

public class MusicEntity : BaseAudioEntity {
	public MusicEntity() {
	}

	public bool IsBasedOnGlobalStateType { get; set; }
	public EGlobalStateType GlobalStateType { get; set; }
	public bool IsEnabled { get; set; }
	public bool IsContinuePlaying { get; set; }

	public override void Load(BinaryReader reader) {
		base.Load(reader);

		this.IsBasedOnGlobalStateType = reader.ReadBoolean();
		// Read and written even when IsBasedOnGlobalStateType is false, so the record layout does
		// not depend on that flag.
		this.GlobalStateType = (EGlobalStateType)reader.ReadByte();
		this.IsEnabled = reader.ReadBoolean();
		this.IsContinuePlaying = reader.ReadBoolean();
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);

		writer.Write(this.IsBasedOnGlobalStateType);
		writer.Write((byte)this.GlobalStateType);
		writer.Write(this.IsEnabled);
		writer.Write(this.IsContinuePlaying);
	}
}
