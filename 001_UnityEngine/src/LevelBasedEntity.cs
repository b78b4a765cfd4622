/*
 * Adds a level number to an entity and exposes BaseId, which is derived from Id through
 * LevelBasedGenerator each time it is read.
 */
using System.IO;
using System.Runtime.Serialization;
using LevelBased;

[LevelBasedEntity(IdentificatorMultiplier = 1000000, IdentificatorPropertyName = "Id", LevelPropertyName = "Level")]
public class LevelBasedEntity : BaseEntity
{
    public LevelBasedEntity()
    {
    }

    public int Level { get; set; }

    /// <summary>
    /// IgnoreDataMember keeps data-contract serializers from storing this computed value.
    /// </summary>
    [IgnoreDataMember, LevelBasedIgnoreCopy]
    public int BaseId => (int)LevelBasedGenerator.CalculateBaseId<LevelBasedEntity>(Id);

    public override void Load(BinaryReader reader)
    {
        Level = reader.ReadInt32();
    }

    public override void Save(BinaryWriter writer)
    {
        writer.Write(Level);
    }
}
