/*
 * Load builds a fresh TriggersInfo and hooks every trigger in its dict to OnTriggered. Each firing
 * counts the trigger in the gamer's stats and saves them. Then, if tutorials are enabled, it takes
 * the first tutorial entity in dictionary order that is not manual, has requirements, is not
 * completed and has every requirement met. It marks that tutorial completed and saves before
 * opening its window, so at most one tutorial appears per firing.
 */
using System.Collections.Generic;

/// <summary> Shows a tutorial once, when each of its requirements is met by what the gamer's stats keep (checked when a
/// custom trigger fires, and tutorials are enabled in the settings); the gamer's tutorial info remembers the shown ones,
/// its stats how often each trigger fired. </summary>
public static class GlobalTutorialController
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger(typeof(GlobalTutorialController));

	/// <summary>
	/// Replaced on each Load; the hooks set up there belong to the new instance only.
	/// </summary>
	public static TriggersInfo Triggers { get; private set; } = new TriggersInfo();

	public static void Load()
	{
		Triggers = new TriggersInfo();
		foreach (KeyValuePair<ECustomTriggerType, TriggerInfo> pair in Triggers.dict)
		{
			// Copied into a local so each delegate captures its own trigger type.
			ECustomTriggerType type = pair.Key;
			pair.Value.onTriggered += delegate { OnTriggered(type); };
		}
	}

	private static void OnTriggered(ECustomTriggerType type)
	{
		Gamer gamer = GamerController.gamer;
		if (gamer == null)
		{
			return;
		}
		// Counted before the settings check, so firings still accrue while tutorials are off and
		// can satisfy requirements later.
		gamer.statsInfo.CUSTOM_TRIGGERS_CHANGED[type].Increment();
		gamer.Save(ELoadInfoMask.STATS);
		if (!GlobalSettingsController.current.TutorialEnabled.value)
		{
			return;
		}
		foreach (TutorialEntity entity in GameDictionaries.GetAllDictionaryObjects<int, TutorialEntity>())
		{
			if (entity == null || entity.IsManualInvoke || entity.Requirements == null || gamer.tutorialInfo.completedIds.Contains(entity.Id) || !IsMet(entity.Requirements, gamer.statsInfo))
			{
				continue;
			}
			logger.Info("OnTriggered: " + type + " shows tutorial " + entity.Id + " (" + entity.GameDesignName + ")");
			// Marked completed and saved before the window opens, so a later firing cannot show
			// the same tutorial again.
			gamer.tutorialInfo.completedIds.Add(entity.Id);
			gamer.Save(ELoadInfoMask.TUTORIAL);
			TutorialWindow.ShowWindow(entity, null);
			return;
		}
	}

	private static bool IsMet(TutorialRequirementElement[] requirements, StatsInfo stats)
	{
		foreach (TutorialRequirementElement requirement in requirements)
		{
			// Each requirement must reach its count. An empty array passes, so a tutorial with
			// zero elements shows on the first firing.
			if (GetCount(requirement, stats) < requirement.count)
			{
				return false;
			}
		}
		return true;
	}

	private static long GetCount(TutorialRequirementElement requirement, StatsInfo stats)
	{
		switch (requirement.requirementType)
		{
			case ETutorialRequirementType.STATE_ACTIVATIONS: return stats.STATES_ACTIVATED[requirement.stateActivations_stateType].value;
			case ETutorialRequirementType.ROGUE_LIKE_TYPES_OPENED: return stats.ROGUE_LIKE_TYPES_OPENED[requirement.rogueLikeTypes_type].value;
			case ETutorialRequirementType.ROGUE_LIKE_TYPES_VISITS: return stats.ROGUE_LIKE_TYPES_VISITED[requirement.rogueLikeTypes_type].value;
			case ETutorialRequirementType.ROGUE_LIKE_ABILITIES_USED: return stats.ROGUE_LIKE_ABILITIES_USED.value;
			case ETutorialRequirementType.GLOBAL_QUEST_ACCEPTED: return stats.GLOBAL_QUEST_ACCEPTED.value;
			case ETutorialRequirementType.CUSTOM_TRIGGER_CHANGED: return stats.CUSTOM_TRIGGERS_CHANGED[requirement.customTriggers_type].value;
			case ETutorialRequirementType.ROGUE_LIKE_SINMETER_CHANGES: return stats.ROGUE_LIKE_SINMETER_CHANGES.value;
			case ETutorialRequirementType.BATTLE_ITEM_USED: return stats.BATTLE_ITEM_USED.value;
			case ETutorialRequirementType.CHARACTER_DEATHS: return stats.CHARACTER_DEATHS.value;
		}
		// Unlisted requirement types count as 0, so such a requirement with a positive count is
		// never met.
		return 0;
	}
}
