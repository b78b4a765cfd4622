/*
 * Builds, at construction, the child tasks that a for-targets action runs. Each entry of the
 * element's forTargets_actions is passed to ActionScheme.Create; entries that give no task are
 * logged and skipped.
 */
using System.Collections.Generic;

public abstract class AbstractForTargetsActionTask : AbstractActionTask {
	public AbstractForTargetsActionTask(ActionElement element, Character owner) : base(element.type, owner) {
		tasks = new List<IActionTask>();
		for (var i = 0; i < element.forTargets_actions.Length; i++) {
			var task = ActionScheme.Create(owner, element.forTargets_actions[i]);
			if (task != null) {
				tasks.Add(task);
			} else {
				logger.Error("actionTask is null for element=" + (element.forTargets_actions[i] != null ? element.forTargets_actions[i].type.ToString() : "null"));
			}
		}
	}

	public List<IActionTask> tasks { get; private set; }
}
