using System.Collections.Generic;

/// <summary> Shows a tutorial once, when the custom trigger it requires has fired the required number of times
/// (and tutorials are enabled in the settings); the gamer's tutorial info remembers the shown ones. </summary>
public static class GlobalTutorialController
{
	private static readonly Dictionary<int, int> triggerCounts = new Dictionary<int, int>();

	public static TriggersInfo Triggers { get; private set; } = new TriggersInfo();

	public static void Load()
	{
		Triggers = new TriggersInfo();
		triggerCounts.Clear();
		foreach (TutorialEntity entity in GameDictionaries.GetAllDictionaryObjects<int, TutorialEntity>())
		{
			if (entity == null || entity.IsManualInvoke || entity.Requirements == null)
			{
				continue;
			}
			foreach (TutorialRequirementElement requirement in entity.Requirements)
			{
				if (requirement.requirementType == ETutorialRequirementType.CUSTOM_TRIGGER_CHANGED)
				{
					TutorialEntity tutorial = entity;
					int count = requirement.count;
					Triggers.Get(requirement.customTriggers_type).onTriggered += delegate { OnTriggered(tutorial, count); };
				}
			}
		}
	}

	private static void OnTriggered(TutorialEntity entity, int count)
	{
		int fired;
		triggerCounts.TryGetValue(entity.Id, out fired);
		triggerCounts[entity.Id] = ++fired;

		Gamer gamer = GamerController.gamer;
		if (fired < count || gamer == null || !GlobalSettingsController.current.TutorialEnabled.value || gamer.tutorialInfo.completedIds.Contains(entity.Id))
		{
			return;
		}
		gamer.tutorialInfo.completedIds.Add(entity.Id);
		gamer.Save(ELoadInfoMask.TUTORIAL);
		TutorialWindow.ShowWindow(entity, null);
	}
}
