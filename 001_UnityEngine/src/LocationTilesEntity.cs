/*
 * Binary-serialized data for a location. It holds a one-byte location type and four arrays of room
 * prefab elements, split by top or bottom and by passable or impassable. Load reads the base
 * fields first and then these fields, in exactly the order Save writes them. Reordering or
 * inserting a field on one side only breaks the round trip.
 */
using System.IO;
public class LocationTilesEntity : BaseEntity {
	public ELocationType Type { get; set; }
	public LocationRoomPrefabElement[] RogueLikeBottomImpassablePrefabNames { get; set; }
	public LocationRoomPrefabElement[] RogueLikeBottomPassablePrefabNames { get; set; }
	public LocationRoomPrefabElement[] RogueLikeTopImpassablePrefabNames { get; set; }
	public LocationRoomPrefabElement[] RogueLikeTopPassablePrefabNames { get; set; }

	public override void Load(BinaryReader reader) {
		base.Load(reader);

		// Stored as a single byte, so an enum value must fit in 0–255 to survive a round trip.
		this.Type = (ELocationType)reader.ReadByte();
		this.RogueLikeBottomImpassablePrefabNames = reader.ReadArray<LocationRoomPrefabElement>();
		this.RogueLikeBottomPassablePrefabNames = reader.ReadArray<LocationRoomPrefabElement>();
		this.RogueLikeTopImpassablePrefabNames = reader.ReadArray<LocationRoomPrefabElement>();
		this.RogueLikeTopPassablePrefabNames = reader.ReadArray<LocationRoomPrefabElement>();
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);

		writer.Write((byte)this.Type);
		writer.Write(this.RogueLikeBottomImpassablePrefabNames);
		writer.Write(this.RogueLikeBottomPassablePrefabNames);
		writer.Write(this.RogueLikeTopImpassablePrefabNames);
		writer.Write(this.RogueLikeTopPassablePrefabNames);
	}
}
