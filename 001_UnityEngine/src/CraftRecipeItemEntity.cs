/*
 * Recipe item that extends the base item record with one craft id, written after all the inherited
 * fields.
 */
using System.IO;

[System.Serializable]
public class CraftRecipeItemEntity : BaseItemEntity
{
    // recipe info
    public int CraftId { get; set; }

    public CraftRecipeItemEntity()
    {
    }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);

        // recipe info
        CraftId = reader.ReadInt32();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        // recipe info
        writer.Write(CraftId);
    }
}
