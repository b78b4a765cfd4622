/*
 * Groups ability entries with a research flag and a research item list. They are stored as an
 * array, a bool and a second array, and Save must keep the order that Load reads.
 */
using System.IO;

[System.Serializable]
public class AbilityGroupElement : IBinarySerializable
{
    public AbilityElement[] AbilityElements { get; set; }

    public bool AbilityGroupResearch { get; set; }

    public ItemElement[] AbilityGroupResearchItems { get; set; }

    public void Load(BinaryReader reader)
    {
        AbilityElements = reader.ReadArray<AbilityElement>();

        AbilityGroupResearch = reader.ReadBoolean();
        AbilityGroupResearchItems = reader.ReadArray<ItemElement>();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(AbilityElements);

        writer.Write(AbilityGroupResearch);
        writer.Write(AbilityGroupResearchItems);
    }
}
