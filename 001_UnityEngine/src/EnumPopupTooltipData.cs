/// <summary> The popup tooltip of a HUD control by its type: "PopupTooltips/<TYPE>/Title" and "/Description". </summary>
public class EnumPopupTooltipData : IPopupTooltipData
{
	private readonly EPopupTooltipBehaviourType type;

	public EnumPopupTooltipData(EPopupTooltipBehaviourType type)
	{
		this.type = type;
	}

	public bool Build(PopupTooltip tooltip)
	{
		string prefix = "PopupTooltips/" + type + "/";
		return new StringPopupTooltipData(prefix + "Title", prefix + "Description").Build(tooltip);
	}
}
