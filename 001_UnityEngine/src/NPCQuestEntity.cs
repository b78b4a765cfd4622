/*
 * Quest entity that adds a dialogue name locale key and the ids of referenced quests to the base
 * quest data. The full constructor passes the shared quest fields to the base class and sets only
 * these two. Load and Save append the two values after the base record, in the same order.
 */
using System.IO;

public class NPCQuestEntity : BaseQuestEntity {
	/// <summary>
	/// Leaves both added properties null; this constructor is used before Load fills them.
	/// </summary>
	public NPCQuestEntity() {
	}

	public NPCQuestEntity(int Id,
						string NameLocaleKey,
						string ShortDescriptionLocaleKey,
						SpeakerElement LeftSpeaker,
						SpeakerElement RightSpeaker,
						DialogueElement[] BriefingDialogue,
						QuestElement[] Elements,
						ItemElement[] Rewards,
						string DialogueNameLocaleKey,
						int[] ReferencedQuestIds) : base(Id, NameLocaleKey, ShortDescriptionLocaleKey, LeftSpeaker, RightSpeaker, BriefingDialogue, Elements, Rewards) {

		this.DialogueNameLocaleKey = DialogueNameLocaleKey;
		this.ReferencedQuestIds = ReferencedQuestIds;
	}

	public string DialogueNameLocaleKey { get; set; }
	public int[] ReferencedQuestIds { get; set; }

	public override void Load(BinaryReader reader) {
		base.Load(reader);

		this.DialogueNameLocaleKey = reader.ReadString();
		// The referenced ids are stored as raw ints. Nothing here checks that the quests exist.
		this.ReferencedQuestIds = reader.ReadArray<int>();
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);

		writer.Write(this.DialogueNameLocaleKey);
		writer.Write(this.ReferencedQuestIds);
	}
}
