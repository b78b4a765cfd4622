/*
 * Keeps the live delayed tasks of the current location and drives them. Once the rogue-like is
 * ready it rebuilds task objects from the location's stored task infos. Each map turn counts every
 * task down, and ExecuteTaskIfNeed runs the ones that are ready for a given tile. Tasks are added
 * to and removed from the live list and the location's stored list together.
 */
using System.Collections.Generic;
using UnityEngine;

public class RogueLikeDelayedTaskController : MonoBehaviour {
	private static readonly Log4Unity logger = Log4Unity.GetLogger<RogueLikeDelayedTaskController>();

	private List<IRogueLikeDelayedTask> tasks;

	void Awake() {
		tasks = new List<IRogueLikeDelayedTask>();
		// Turn handling is hooked after initialization, while loading tasks waits until the
		// rogue-like is ready, because it reads the gamer's current location.
		RogueLikeController.RunAfterInitialize(OnRogueLikeInitialized);
		RogueLikeController.RunWhenReady(OnRogueLikeReady);
	}

	private void OnRogueLikeInitialized() {
		RogueLikeController.onRogueLikeMapTurnDone += OnTurnDone;
	}

	private void OnRogueLikeReady() {
		RogueLikeLocationInfo currentLocation = GamerController.gamer.GetCurrentLocation();
		for (int i = 0; i < currentLocation.delayedTasks.Count; i++) {
			RogueLikeDelayedTaskInfo taskInfo = currentLocation.delayedTasks[i];
			// Infos whose type Create cannot map are logged and skipped, but they stay in the
			// location's list.
			IRogueLikeDelayedTask task = DelayedTasks.Create(taskInfo);
			if (task != null) {
				tasks.Add(task);
			}
			else {
				logger.Error("OnRogueLikeStarted: can't create " + TypeOf<IRogueLikeDelayedTask>.Name + " from taskInfo with type=" + taskInfo.type);
			}
		}
		logger.Debug("OnRogueLikeStarted: tasks=" + tasks.Count + "/" + currentLocation.delayedTasks.Count);
	}

	void OnDestroy() {
		RogueLikeController.onRogueLikeMapTurnDone -= OnTurnDone;
		tasks = null;
	}

	public void AddDelayedTask(RogueLikeLocationInfo location, IRogueLikeDelayedTask task) {
		if (task == null) {
			return;
		}
		tasks.Add(task);
		// The info also goes to the location so it is stored with it.
		location.AddDelayedTask(task.taskInfo);
		logger.Debug("AddDelayedTask: tasks=" + tasks.Count + "/" + location.delayedTasks.Count);
	}

	private void OnTurnDone(ERogueLikeTileType tileType, int turnsDone) {
		if (tasks != null && tasks.Count > 0) {
			for (int i = 0; i < tasks.Count; i++) {
				IRogueLikeDelayedTask task = tasks[i];
				if (task == null) {
					continue;
				}
				task.DecreaseTurn();
			}
		}
	}

	public bool ExecuteTaskIfNeed(RogueLikeLocationInfo location, RogueLikeTile tile) {
		int executed = 0;
		if (location != null) {
			if (tasks != null && tasks.Count > 0) {
				// Walking backwards lets RemoveAt drop the current task without skipping the next
				// one.
				for (int i = tasks.Count - 1; i > -1; i--) {
					IRogueLikeDelayedTask task = tasks[i];
					if (task == null) {
						continue;
					}
					if (task.CanRun(location, tile)) {
						ERogueLikeDelayedTaskResult result = task.TryRun(location, tile);
						switch (result) {
							// OK and FAILED both retire the task from the live list and from the
							// location; any other result leaves it in place.
							case ERogueLikeDelayedTaskResult.OK:
								tasks.RemoveAt(i);
								location.RemoveDelayedTask(task.taskInfo);
								executed++;
								logger.Debug("ExecuteTaskIfNeed: executed task " + task.GetType());
								break;
							case ERogueLikeDelayedTaskResult.FAILED:
								tasks.RemoveAt(i);
								location.RemoveDelayedTask(task.taskInfo);
								executed++;
								logger.Error("ExecuteTaskIfNeed: executed task " + task.GetType());
								break;
						}
						logger.Debug("ExecuteTaskIfNeed: tasks=" + tasks.Count + "/" + location.delayedTasks.Count);
						// BLOCK stops the scan at once and reports true, leaving lower-index tasks
						// unchecked for this tile.
						if (result == ERogueLikeDelayedTaskResult.BLOCK) {
							return true;
						}
					}
				}
			}
			return executed > 0;
		}
		logger.Error("ExecuteTaskIfNeed: location is null, can't apply any tasks");
		return false;
	}
}
