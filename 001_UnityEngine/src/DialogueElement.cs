/*
 * Holds one line of dialogue: an optional replacement speaker with a flag saying whether to use
 * it, which side the speaker appears on, the locale key of the spoken phrase and the locale keys
 * of the answers offered. It also moves these values to and from a binary stream. Load reads the
 * fields in exactly the order Save writes them, because the stream carries no field names. Adding
 * or moving a field means changing both methods together.
 */
using System.IO;

public class DialogueElement : IBinarySerializable
{
    public DialogueElement()
    {
    }

    public DialogueElement(
        bool isOverrideSpeaker,
        SpeakerElement overrideSpeaker,
        bool speakerSideAtRight,
        string phraseLocaleKey,
        string[] answerLocaleKeys)
    {
        this.isOverrideSpeaker = isOverrideSpeaker;
        this.overrideSpeaker = overrideSpeaker;
        this.speakerSideAtRight = speakerSideAtRight;
        this.phraseLocaleKey = phraseLocaleKey;
        this.answerLocaleKeys = answerLocaleKeys;
    }

    public bool isOverrideSpeaker { get; set; }
    public SpeakerElement overrideSpeaker { get; set; }
    public bool speakerSideAtRight { get; set; }
    public string phraseLocaleKey { get; set; }
    public string[] answerLocaleKeys { get; set; }

    public void Load(BinaryReader reader)
    {
        isOverrideSpeaker = reader.ReadBoolean();
        overrideSpeaker = reader.ReadValue<SpeakerElement>();
        speakerSideAtRight = reader.ReadBoolean();
        phraseLocaleKey = reader.ReadString();
        answerLocaleKeys = reader.ReadArray<string>();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(isOverrideSpeaker);
        writer.Write(overrideSpeaker);
        writer.Write(speakerSideAtRight);
        writer.Write(phraseLocaleKey);
        writer.Write(answerLocaleKeys);
    }
}
