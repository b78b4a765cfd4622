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
		GlobalSettingsController.current.Language.value = ELanguage.ru_RU;
		EngineLoop.Click("UI/IntroSelectGamerWindow/container/Gamers/Gamer1");
		TestGame.Frames(5);
		Text newGame = GameObject.Find("UI/MenuWindow/container/NewGame/Label").GetComponent<Text>();
		Assert.Equal("Новая игра", newGame.text);

		Assert.True(EngineLoop.Click("UI/MenuWindow/container/Settings"));
		TestGame.Frames(5);
		float music = GlobalSettingsController.current.MusicVolume.value;
		Assert.True(EngineLoop.Click("UI/SettingsWindow/container/Music/Left"));
		Assert.True(EngineLoop.Click("UI/SettingsWindow/container/Language/Right"));
		Assert.True(EngineLoop.Click("UI/SettingsWindow/container/Close"));
		TestGame.Frames(5);
		Assert.Equal(ELanguage.en_US, LocaleResources.Language);
		Assert.Equal("New game", newGame.text);
		Assert.Equal(music - 0.1f, GlobalSettingsController.current.MusicVolume.value, 3);

		// read back from the saved settings as the next start would
		string save = Application.persistentDataPath;
		TestGame.Reset();
		Application.persistentDataPath = save;
		GlobalSettingsController.current.MusicVolume.value = 1f;
		GlobalSettingsController.current.Language.value = ELanguage.ru_RU;
		GlobalSettingsController.Load();
		Assert.Equal(music - 0.1f, GlobalSettingsController.current.MusicVolume.value, 3);
		Assert.Equal(ELanguage.en_US, GlobalSettingsController.current.Language.value);
		Assert.Equal("New game", LocaleResources.GetStringByName("UI/MenuWindow/NewGame"));
	}

	[Fact]
	public void KeyboardConfigAnswersAxesAndKeysByAction()
	{
		TestGame.Reset();
		TestGame.StartToMenu();
		Assert.Equal(EInputType.KEYBOARD, UniversalInput.type);
		Input.SetAxis("Horizontal", -0.5f);
		Input.SetKey(KeyCode.Return, true);

		Assert.Equal(-0.5f, UniversalInput.GetAxis("Horizontal"));
		Assert.Equal(0f, UniversalInput.GetAxis("Vertical"));
		Assert.True(UniversalInput.GetKey("Submit"));
		Assert.False(UniversalInput.GetKey("Cancel"));
		Assert.False(UniversalInput.GetKey("NoSuchAction"));
		Assert.Equal(KeyCode.Escape, UniversalInput.GetKeyCode("Cancel"));
	}
}
