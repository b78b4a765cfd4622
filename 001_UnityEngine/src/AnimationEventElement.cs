/*
 * Pairs a wait time with the actions to run, stored as one float followed by an action array; Save
 * must keep that order for Load to read it back.
 */
using System.IO;

[System.Serializable]
public class AnimationEventElement : IBinarySerializable
{
    public float waitTime01 { get; set; }
    public ActionElement[] actions { get; set; }

    public void Load(BinaryReader reader)
    {
        waitTime01 = reader.ReadSingle();
        actions = reader.ReadArray<ActionElement>();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(waitTime01);
        writer.Write(actions);
    }
}
