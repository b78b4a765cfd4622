/*
 * Drives the menu through clicks and key presses as a player would. One test changes settings in
 * the settings window, checks that the language, music volume and frame rate take effect, and then
 * checks they are read back after a reset. The other checks that a gamepad button hands input to
 * the gamepad cursor, whose stick moves it and whose A button presses what lies under it, and that
 * a keyboard key hands input back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void SettingChangedInTheWindowIsSavedReadBackAndSwitchesTheLanguage()
	{
		TestGame.Reset();
		TestGame.StartToMenu();
		// Russian is set before the first gamer is picked, so the menu label must first show the
		// Russian text.
		GlobalSettingsController.current.Language.value = ELanguage.ru_RU;
		EngineLoop.Click("UI/IntroSelectGamerWindow/container/Gamers/Gamer1");
		TestGame.Frames(5);
		Text newGame = GameObject.Find("UI/MenuWindow/container/NewGame/Label").GetComponent<Text>();
		Assert.Equal("Новая игра", newGame.text);

		Assert.True(EngineLoop.Click("UI/MenuWindow/container/Settings"));
		TestGame.Frames(5);
		float music = GlobalSettingsController.current.MusicVolume.value;
		Assert.True(EngineLoop.Click("UI/SettingsWindow/container/Music/Left"));
		// Starting from Russian, one step right on Language gives en_US, and one step right on Fps
		// gives a target of 30, as the asserts below check.
		Assert.True(EngineLoop.Click("UI/SettingsWindow/container/Language/Right"));
		Assert.True(EngineLoop.Click("UI/SettingsWindow/container/Fps/Right"));
		Assert.True(EngineLoop.Click("UI/SettingsWindow/container/Close"));
		TestGame.Frames(5);
		Assert.Equal(ELanguage.en_US, LocaleResources.Language);
		Assert.Equal("New game", newGame.text);
		// One click on Music Left lowers the volume by 0.1, compared to three decimal places.
		Assert.Equal(music - 0.1f, GlobalSettingsController.current.MusicVolume.value, 3);
		Assert.Equal(30, Application.targetFrameRate);

		// read back from the saved settings as the next start would
		TestGame.Reset(Application.persistentDataPath);
		// Overwrites the values in memory, so only Load can bring back the saved ones.
		GlobalSettingsController.current.MusicVolume.value = 1f;
		GlobalSettingsController.current.Language.value = ELanguage.ru_RU;
		GlobalSettingsController.Load();
		Assert.Equal(music - 0.1f, GlobalSettingsController.current.MusicVolume.value, 3);
		Assert.Equal(ELanguage.en_US, GlobalSettingsController.current.Language.value);
		Assert.Equal("New game", LocaleResources.GetStringByName("UI/MenuWindow/NewGame"));
	}

	[Fact]
	public void AGamepadButtonSwitchesToTheGamepadWhoseStickAimsTheCursorAndWhoseAPressesTheButtonUnderIt()
	{
		TestGame.Reset();
		TestGame.StartToMenu();
		var changes = new List<EInputType>();
		// Records every input-type change, so the final assert can check their exact order.
		UniversalInput.onInputChanged += changes.Add;
		TestGame.Press(KeyCode.JoystickButton4);
		Assert.True(GamepadCursor.IsActivated);
		// Application.platform reads the machine's OS, so the expected stick-click code follows
		// it: 9 on Linux, 11 on macOS, 8 elsewhere.
		KeyCode stickClick = Application.platform == RuntimePlatform.LinuxPlayer ? KeyCode.JoystickButton9 : Application.platform == RuntimePlatform.OSXPlayer ? KeyCode.JoystickButton11 : KeyCode.JoystickButton8;
		Assert.Equal(stickClick, XBox360.Button.LEFT_STICK_CLICK.keycode); // each platform's own code

		Input.SetAxis("Horizontal", 1f);
		Input.SetAxis("Vertical", 1f);
		// With both axes at 1, the cursor must pass the vertical middle, 540 of the 1080-pixel
		// screen height.
		Assert.True(TestGame.Until(() => UniversalInput.mousePosition.y > 540f)); // the stacked slots lie at the centre
		Input.SetAxis("Vertical", 0f);
		// Then x must pass 960, half of the 1920-pixel width.
		Assert.True(TestGame.Until(() => UniversalInput.mousePosition.x > 960f));
		Input.SetAxis("Horizontal", 0f);
		// JoystickButton0 presses the button under the cursor, which selects the gamer at index 2.
		TestGame.Press(KeyCode.JoystickButton0);
		Assert.Equal(2, GamerController.selectedGamerIdx);

		// Return hands input back to the keyboard, so the recorded changes are exactly GAMEPAD
		// then KEYBOARD.
		TestGame.Press(KeyCode.Return);
		Assert.Equal(new[] { EInputType.GAMEPAD, EInputType.KEYBOARD }, changes);
		Assert.False(GamepadCursor.IsActivated);
	}
}
