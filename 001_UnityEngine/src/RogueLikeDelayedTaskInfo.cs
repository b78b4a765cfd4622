/*
 * Holds the stored data of one delayed task: its type, the turns left before it may run and the id
 * its type needs. CreateSpawnQuest and CreateSpawnShop build it and set only the id that matches
 * the type.
 */
using System.IO;
using System.Runtime.Serialization;

public class RogueLikeDelayedTaskInfo : AbstractLoadInfo {
	public RogueLikeDelayedTaskInfo() { }

	private RogueLikeDelayedTaskInfo(ERogueLikeDelayedTaskType type, int turnsBeforeActivation) : this() {
		this.type = type;
		this.turnsBeforeActivation = turnsBeforeActivation;
	}

	[IgnoreDataMember] public override int actualVersion { get { return 1; } }

	public ERogueLikeDelayedTaskType type { get; set; }
	public int turnsBeforeActivation { get; set; }

	public int spawnQuest_questId { get; set; }
	public int spawnShop_shopId { get; set; }

	public static RogueLikeDelayedTaskInfo CreateSpawnQuest(int turnsBeforeActivation, int questId) {
		return new RogueLikeDelayedTaskInfo(ERogueLikeDelayedTaskType.SPAWN_QUEST, turnsBeforeActivation) { spawnQuest_questId = questId };
	}

	public static RogueLikeDelayedTaskInfo CreateSpawnShop(int turnsBeforeActivation, int shopId) {
		return new RogueLikeDelayedTaskInfo(ERogueLikeDelayedTaskType.SPAWN_SHOP, turnsBeforeActivation) { spawnShop_shopId = shopId };
	}

	public override void Load(BinaryReader reader) {
		base.Load(reader);
		string json = reader.ReadString();
		// Load reads the base data and then one JSON string, in the same order Save writes them,
		// and copies the parsed fields onto this already existing instance.
		RogueLikeDelayedTaskInfo tmp = json.FromJson<RogueLikeDelayedTaskInfo>();
		Utils.CopyFields(tmp, this);
	}

	public override void Save(BinaryWriter writer) {
		base.Save(writer);
		string json = this.ToJson();
		writer.Write(json);
	}
}
