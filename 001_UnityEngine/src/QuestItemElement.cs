/*
 * Quest item that extends ItemElement by appending a source record after the id and amount.
 */
using System.IO;

[System.Serializable]
public class QuestItemElement : ItemElement
{
    public SourceElement Source { get; set; }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);

        Source = reader.ReadSerializable<SourceElement>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(Source);
    }
}
