/*
 * Quest definition holding locale keys, two speakers, a briefing dialogue, the quest steps and the
 * rewards. Load and Save extend BaseEntity's record with these in one shared order. The speakers
 * go through the value read and write helpers, while the three collections use the array helpers.
 */
using System.IO;

[System.Serializable]
public class BaseQuestEntity : BaseEntity
{
    public string NameLocaleKey { get; set; }

    public string ShortDescriptionLocaleKey { get; set; }

    public SpeakerElement LeftSpeaker { get; set; }

    public SpeakerElement RightSpeaker { get; set; }

    public DialogueElement[] BriefingDialogue { get; set; }

    public QuestElement[] Elements { get; set; }

    public ItemElement[] Rewards { get; set; }

    /// <summary>
    /// Only NameLocaleKey is defaulted; ShortDescriptionLocaleKey stays null until it is set or
    /// loaded.
    /// </summary>
    public BaseQuestEntity()
    {
        NameLocaleKey = string.Empty;
    }

    /// <summary>
    /// The parameter names shadow the properties, so every assignment needs this. GameDesignName
    /// still comes from the implicit base constructor as an empty string.
    /// </summary>
    public BaseQuestEntity(int Id, string NameLocaleKey, string ShortDescriptionLocaleKey, SpeakerElement LeftSpeaker,
        SpeakerElement RightSpeaker, DialogueElement[] BriefingDialogue, QuestElement[] Elements, ItemElement[] Rewards)
    {
        this.Id = Id;
        this.NameLocaleKey = NameLocaleKey;
        this.ShortDescriptionLocaleKey = ShortDescriptionLocaleKey;
        this.LeftSpeaker = LeftSpeaker;
        this.RightSpeaker = RightSpeaker;
        this.BriefingDialogue = BriefingDialogue;
        this.Elements = Elements;
        this.Rewards = Rewards;
    }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);

        NameLocaleKey = reader.ReadString();
        ShortDescriptionLocaleKey = reader.ReadString();
        LeftSpeaker = reader.ReadValue<SpeakerElement>();
        RightSpeaker = reader.ReadValue<SpeakerElement>();
        BriefingDialogue = reader.ReadArray<DialogueElement>();
        Elements = reader.ReadArray<QuestElement>();
        Rewards = reader.ReadArray<ItemElement>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(NameLocaleKey);
        writer.Write(ShortDescriptionLocaleKey);
        writer.Write(LeftSpeaker);
        writer.Write(RightSpeaker);
        writer.Write(BriefingDialogue);
        writer.Write(Elements);
        writer.Write(Rewards);
    }
}
