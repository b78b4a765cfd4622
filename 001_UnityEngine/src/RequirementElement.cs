/*
 * Holds one requirement: its type, an affiliation, a string value and an int value, read and
 * written in binary.
 */
using System.IO;

public class RequirementElement : IBinarySerializable
{
    public EDamagerAffiliation affiliation { get; set; }
    
    public ERequirementsType requirementType { get; set; }
    public string requirementStringValue { get; set; }
    public int requirementIntValue { get; set; }
    
    public void Load(BinaryReader reader)
    {
        // The stream stores requirementType before affiliation, the reverse of the declaration
        // order, and Save matches this order. requirementStringValue must be non-null before Save.
        requirementType = (ERequirementsType)reader.ReadByte();
        affiliation = (EDamagerAffiliation)reader.ReadByte();
        requirementStringValue = reader.ReadString();
        requirementIntValue = reader.ReadInt32();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write((byte)requirementType);
        writer.Write((byte)affiliation);
        writer.Write(requirementStringValue);
        writer.Write(requirementIntValue);
    }
}
