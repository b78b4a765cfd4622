/// <summary>
/// Turns stored delayed-task infos into runnable tasks. DelayedTasks.Create picks the subclass from
/// the info's type. The shared base keeps the countdown inside the info, so decrements are saved
/// with it, and it allows a run once the countdown is 0 and a tile is given. The two subclasses
/// also need an empty, unblocked tile; they then place a quest or update a shop there and answer OK
/// or FAILED.
/// </summary>
public abstract class AbstractRogueLikeDelayedTask : IRogueLikeDelayedTask {
	private Log4Unity _logger;

	public AbstractRogueLikeDelayedTask(RogueLikeDelayedTaskInfo taskInfo) {
		this.taskInfo = taskInfo;
	}

	/// <summary>
	/// Created on first use from the runtime type, so each subclass logs under its own name.
	/// </summary>
	public Log4Unity logger { get { if (_logger == null) { _logger = Log4Unity.GetLogger(GetType()); } return _logger; } }
	public RogueLikeDelayedTaskInfo taskInfo { get; private set; }

	public int turnsBeforeActivation { get { return taskInfo.turnsBeforeActivation; } set { taskInfo.turnsBeforeActivation = value; } }

	public void DecreaseTurn() {
		// The countdown stops at 0 and never goes negative.
		if (turnsBeforeActivation > 0) {
			turnsBeforeActivation--;
		}
	}

	public virtual bool CanRun(RogueLikeLocationInfo location, RogueLikeTile tile) {
		return tile != null && turnsBeforeActivation <= 0;
	}

	public abstract ERogueLikeDelayedTaskResult TryRun(RogueLikeLocationInfo location, RogueLikeTile tile);
}

public static class DelayedTasks {
	private static readonly Log4Unity logger = Log4Unity.GetLogger(typeof(DelayedTasks));

	public static IRogueLikeDelayedTask Create(RogueLikeDelayedTaskInfo taskInfo) {
		if (taskInfo == null) {
			return null;
		}
		switch (taskInfo.type) {
			case ERogueLikeDelayedTaskType.SPAWN_QUEST: {
				return new SpawnQuestRogueLikeDelayedTask(taskInfo);
			}
			case ERogueLikeDelayedTaskType.SPAWN_SHOP: {
				return new SpawnShopRogueLikeDelayedTask(taskInfo);
			}
		}
		// Unknown types give null, which callers must handle.
		logger.Error("unsupported type " + taskInfo.type);
		return null;
	}
}

public class SpawnQuestRogueLikeDelayedTask : AbstractRogueLikeDelayedTask {

	public SpawnQuestRogueLikeDelayedTask(RogueLikeDelayedTaskInfo taskInfo) : base(taskInfo) { }

	public int questId { get { return taskInfo.spawnQuest_questId; } }

	public override bool CanRun(RogueLikeLocationInfo location, RogueLikeTile tile) {
		return base.CanRun(location, tile) && tile.type == ERogueLikeTileType.NONE && !tile.mark.Has(ERogueLikeTileMark.BLOCKED);
	}

	public override ERogueLikeDelayedTaskResult TryRun(RogueLikeLocationInfo location, RogueLikeTile tile) {
		// The quest is created for the tile's coordinates. Only then does the tile become a quest
		// tile and the quest join the location, so FAILED changes nothing here.
		RogueLikeQuestInfo quest = RogueLikeController.Quests.CreateQuestInfoById(questId, tile.x, tile.y);
		if (quest != null) {
			quest.SetPosition(tile.x, tile.y);
			tile.ChangeType(ERogueLikeTileType.QUEST);
			location.AddQuest(quest);
			return ERogueLikeDelayedTaskResult.OK;
		}
		return ERogueLikeDelayedTaskResult.FAILED;
	}
}

public class SpawnShopRogueLikeDelayedTask : AbstractRogueLikeDelayedTask {

	public SpawnShopRogueLikeDelayedTask(RogueLikeDelayedTaskInfo taskInfo) : base(taskInfo) { }

	public int shopId { get { return taskInfo.spawnShop_shopId; } }

	public override bool CanRun(RogueLikeLocationInfo location, RogueLikeTile tile) {
		return base.CanRun(location, tile) && tile.type == ERogueLikeTileType.NONE && !tile.mark.Has(ERogueLikeTileMark.BLOCKED);
	}

	public override ERogueLikeDelayedTaskResult TryRun(RogueLikeLocationInfo location, RogueLikeTile tile) {
		// Shop placement is left to the swapper, whose boolean picks OK or FAILED.
		bool success = RogueLikeController.Swapper.UpdateShop(tile, shopId);
		if (success) {
			return ERogueLikeDelayedTaskResult.OK;
		}
		return ERogueLikeDelayedTaskResult.FAILED;
	}
}
