/*
 * Boots the game. It loads and builds the game dictionaries, loads the global controllers, and
 * applies the saved quality and language. It also registers keyboard and Xbox 360 input mappings
 * and hooks the log writers. It marks itself ACTIVE synchronously, since no scene is loaded, and
 * activation immediately moves the sequence on to the menu.
 */
using UnityEngine;


public class GlobalStatePreloader : AbstractGlobalState
{
	public override EGlobalStateType id { get { return EGlobalStateType.PRELOADER; } }


	public GlobalStatePreloader()
	{
	}


	public override void OnActivating(IGlobalStateData stateData)
	{
		GameDictionaries.LoadDictionaries();
		GameDictionaries.BuildDictionaries();

		BuiltinSettingsController.Load();
		LocaleResources.Load();
		GamerController.Load();
		GlobalSettingsController.Load();
		GlobalScreenController.Load();
		GlobalCheatsController.Load();
		GlobalMusicController.Load();
		GlobalSoundController.Load();
		GlobalTutorialController.Load();

		// These read GlobalSettingsController.current, so they must come after
		// GlobalSettingsController.Load.
		QualitySettings.SetQualityLevel(GlobalSettingsController.current.Quality.value);
		LocaleResources.ChangeLanguage(GlobalSettingsController.current.Language.value);
		GlobalBanterController.Load();

		// Both configs bind the same logical names, such as Horizontal, Cancel and
		// Mouse_Left_Button, so input code can query one name for either device. The gamepad maps
		// A and B onto the mouse-button names.
		UniversalInput.AddConfig(new KeyboardConfig()
			.AddAxis("Horizontal", "Horizontal")
			.AddAxis("Vertical", "Vertical")
			.AddKeyCode("Submit", KeyCode.Return)
			.AddKeyCode("Cancel", KeyCode.Escape)
			.AddKeyCode("Mouse_Left_Button", KeyCode.Mouse0)
			.AddKeyCode("Mouse_Right_Button", KeyCode.Mouse1)
		);

		UniversalInput.AddConfig(new XBox360Config(new GamepadSensitivity(1024, 768, 1F, 350F), "Horizontal", "Vertical", GamepadCursor.Instance)
			.AddAxis("Horizontal", XBox360.Axis.LEFT_STICK_X)
			.AddAxis("Vertical", XBox360.Axis.LEFT_STICK_Y)
			.AddButton("Cancel", XBox360.Button.BACK)
			.AddButton("Mouse_Left_Button", XBox360.Button.A)
			.AddButton("Mouse_Right_Button", XBox360.Button.B)
			.AddButton("Gamepad_Left_Bumper", XBox360.Button.LEFT_BUMPER)
			.AddButton("Gamepad_Right_Bumper", XBox360.Button.RIGHT_BUMPER)

		);

		// Called only after both configs have been added.
		UniversalInput.Configure();


		ConsoleWriter.Hook();
		UnityWriter.Hook();


		ChangeActiveType(EGlobalStateActivateType.ACTIVE);
	}


	public override void OnActivated()
	{
		GlobalSequenceController.ChangeState(EmptyGlobalStateData.MENU);
	}


	public override void OnDeactivating()
	{
		ChangeActiveType(EGlobalStateActivateType.DEACTIVE);
	}


	public override void OnDeactivated()
	{
	}
}
