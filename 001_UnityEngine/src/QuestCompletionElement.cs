/*
 * Completion data for a quest step: a locale key for the completion phrase and a dialogue for the
 * incomplete case, stored as a string and then an array.
 */
using System.IO;

[System.Serializable]
public class QuestCompletionElement : IBinarySerializable
{
    public string completePhraseLocaleKey { get; set; }
    public DialogueElement[] incompleteDialogue { get; set; }

    public void Load(BinaryReader reader)
    {
        completePhraseLocaleKey = reader.ReadString();
        incompleteDialogue = reader.ReadArray<DialogueElement>();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(completePhraseLocaleKey);
        writer.Write(incompleteDialogue);
    }
}
