/// <summary> A location of the act on the world map: used, the camera flies to it and its window offers the difficulties. </summary>
public class WorldMapLocation : AbstractWorldMapLocation
{
	public LocationEntity entity { get; private set; }

	public void Setup(LocationEntity entity)
	{
		this.entity = entity;
	}

	public override bool isAvailable
	{
		get
		{
			if (entity == null)
			{
				return false;
			}
			EDefinesEnabledMask mask = (EDefinesEnabledMask)entity.EnabledMask;
			return (mask == EDefinesEnabledMask.NONE || Defines.IsEnabled(mask)) && GamerController.gamer.actsInfo.IsLocationOpened(entity.Id, 1);
		}
	}

	public override string GetLocaleKey()
	{
		return entity != null ? entity.NameLocaleKey : string.Empty;
	}

	public override void Use()
	{
		if (!isAvailable || WorldMapLocationWindow.IsVisible || WorldMapCamera.state == EWorldMapCameraState.FLYING)
		{
			return;
		}
		GlobalSoundController.PlaySound(BuiltinSettingsController.UIDefaultSoundButtonClickId);
		WorldMapCamera.FlyDetailed(transform.position, () => WorldMapLocationWindow.ShowWindow(this));
	}
}
