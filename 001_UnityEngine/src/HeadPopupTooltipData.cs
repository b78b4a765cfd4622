using UnityEngine;

/// <summary> The popup tooltip of a boss head in the church: its name once its location is opened, and whether it is defeated. </summary>
public class HeadPopupTooltipData : IPopupTooltipData
{
	private readonly CharacterEntity entity;
	private readonly bool isOpened;
	private readonly bool isCompleted;

	public HeadPopupTooltipData(CharacterEntity entity, bool isOpened, bool isCompleted)
	{
		this.entity = entity;
		this.isOpened = isOpened;
		this.isCompleted = isCompleted;
	}

	public bool Build(PopupTooltip tooltip)
	{
		if (entity == null)
		{
			return false;
		}
		tooltip.Begin();
		tooltip.AddHeader(isOpened ? LocaleResources.GetStringByName(entity.NameLocaleKey) : "???", string.Empty);
		if (isOpened && !string.IsNullOrEmpty(entity.DescriptionLocaleKey))
		{
			tooltip.AddLocalizedText(entity.DescriptionLocaleKey, string.Empty, Color.white);
		}
		string state = isCompleted ? "UI/PopupTooltip/Head/Completed" : isOpened ? "UI/PopupTooltip/Head/Opened" : "UI/PopupTooltip/Head/Closed";
		Color background = isCompleted ? PopupTooltip.BackgroundColor.green : isOpened ? PopupTooltip.BackgroundColor.red : PopupTooltip.BackgroundColor.grey;
		tooltip.AddFooter(LocaleResources.GetStringByName(state), Color.white, PopupTooltip.FontSize.DESCRIPTION, background);
		return true;
	}
}
