/*
 * Pairs a prefab name with an int weight that defaults to 100, stored as a string followed by an
 * int.
 */
using System.IO;

public class LocationRoomPrefabElement : IBinarySerializable
{
    /// <summary>
    /// The values follow declaration order from 0 to 3 and fit in a byte.
    /// </summary>
    public enum ELocationRoomPrefabType : byte
    {
        BOTTOM_IMPASSABLE,
        BOTTOM_PASSABLE,
        TOP_PASSABLE,
        TOP_IMPASSABLE
    }

    public LocationRoomPrefabElement() { Weight = 100; }

    public string PrefabName { get; set; }
    public int Weight { get; set; }

    public void Load(BinaryReader reader)
    {
        PrefabName = reader.ReadString();
        Weight = reader.ReadInt32();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(PrefabName);
        writer.Write(Weight);
    }
}
