/*
 * Holds four icon names, for the alive and dead states each in a normal and a hover form, written
 * and read as four strings in the same order.
 */
using System.IO;

[System.Serializable]
public class ChurchHeadAssetsElement : IBinarySerializable
{
    public string AliveNormalIconName { get; set; }

    public string AliveHoverIconName { get; set; }

    public string DeadNormalIconName { get; set; }

    public string DeadHoverIconName { get; set; }

    public void Load(BinaryReader reader)
    {
        AliveNormalIconName = reader.ReadString();
        AliveHoverIconName = reader.ReadString();

        DeadNormalIconName = reader.ReadString();
        DeadHoverIconName = reader.ReadString();
    }

    /// <summary>
    /// Nothing here gives the strings defaults, so all four must be non-null before saving, because
    /// BinaryWriter.Write(string) throws on null.
    /// </summary>
    public void Save(BinaryWriter writer)
    {
        writer.Write(AliveNormalIconName);
        writer.Write(AliveHoverIconName);

        writer.Write(DeadNormalIconName);
        writer.Write(DeadHoverIconName);
    }
}
