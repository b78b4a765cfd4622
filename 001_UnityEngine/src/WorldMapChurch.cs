/// <summary> The church on the world map: used, the party goes back to the church. </summary>
public class WorldMapChurch : AbstractWorldMapLocation
{
	public override bool isAvailable { get { return true; } }

	public override string GetLocaleKey()
	{
		return "UI/WorldMapHUDWindow/Church";
	}

	public override void Use()
	{
		if (GlobalSequenceController.IsStateChanging || WorldMapLocationWindow.IsVisible || WorldMapCamera.state == EWorldMapCameraState.FLYING)
		{
			return;
		}
		GlobalSoundController.PlaySound(BuiltinSettingsController.UIDefaultSoundButtonClickId);
		GlobalSequenceController.ChangeState(EmptyGlobalStateData.CHURCH);
	}
}
