/*
 * Builds on the base quest record by adding whether the quest repeats, how many turns pass before
 * it activates, and an optional custom event visual with a sprite name and a button text key. The
 * full constructor hands the shared quest data to the base constructor and keeps only the five
 * location-specific values here. Load and Save handle the base fields first and these five after
 * them.
 */
using System.IO;

public class LocationQuestEntity : BaseQuestEntity
{
    /// <summary>
    /// The button key starts empty because BinaryWriter.Write(string) throws on null. The sprite
    /// name has no default, so it must be set before Save.
    /// </summary>
    public LocationQuestEntity() { CustomEventVisualButtonLocaleKey = string.Empty; }
    public LocationQuestEntity(int Id,
                               string NameLocaleKey,
                               string ShortDescriptionLocaleKey,
                               bool IsRepeatable,
                               int TurnsBeforeActivation,
                               SpeakerElement LeftSpeaker,
                               SpeakerElement RightSpeaker,
                               bool UseCustomEventVisual,
                               string CustomEventVisualSpriteName,
                               string CustomEventVisualButtonLocaleKey,
                               DialogueElement[] BriefingDialogue,
                               QuestElement[] Elements,
                               ItemElement[] Rewards) : base(Id,
                                                             NameLocaleKey,
                                                             ShortDescriptionLocaleKey,
                                                             LeftSpeaker,
                                                             RightSpeaker,
                                                             BriefingDialogue,
                                                             Elements,
                                                             Rewards)
    {
        this.IsRepeatable = IsRepeatable;
        this.TurnsBeforeActivation = TurnsBeforeActivation;
        this.UseCustomEventVisual = UseCustomEventVisual;
        this.CustomEventVisualSpriteName = CustomEventVisualSpriteName;
        this.CustomEventVisualButtonLocaleKey = CustomEventVisualButtonLocaleKey;
    }

    public bool IsRepeatable { get; set; }
    public int TurnsBeforeActivation { get; set; }
    public bool UseCustomEventVisual { get; set; }
    public string CustomEventVisualSpriteName { get; set; }
    public string CustomEventVisualButtonLocaleKey { get; set; }

    /// <summary>
    /// Order after the base fields: repeatable flag, turn count, custom-visual flag, sprite name,
    /// button key. Save must mirror this exactly.
    /// </summary>
    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        IsRepeatable = reader.ReadBoolean();
        TurnsBeforeActivation = reader.ReadInt32();
        UseCustomEventVisual = reader.ReadBoolean();
        CustomEventVisualSpriteName = reader.ReadString();
        CustomEventVisualButtonLocaleKey = reader.ReadString();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(IsRepeatable);
        writer.Write(TurnsBeforeActivation);
        writer.Write(UseCustomEventVisual);
        writer.Write(CustomEventVisualSpriteName);
        writer.Write(CustomEventVisualButtonLocaleKey);
    }
}
