/*
 * Drives the menu with simulated clicks, keys and mouse moves, running frames between them through
 * TestGame. Each test resets the world and runs to the menu, then checks window visibility, gamer
 * slot state or time scale once the UI has reacted. The tests cover creating a gamer from an empty
 * slot and starting a new game, the delete confirmation popup, an inventory tooltip, and pausing a
 * battle.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Path of the first slot. Clicking it selects index 0 and creates the gamer there if the slot
	/// was empty.
	/// </summary>
	private const string GAMER1 = "UI/IntroSelectGamerWindow/container/Gamers/Gamer1";

	[Fact]
	public void EmptySlotCreatesAGamerAndNewGameLeadsToTheIntroCinematicThatAHeldKeySkips()
	{
		TestGame.Reset();
		TestGame.StartToMenu();
		Assert.True(IntroSelectGamerWindow.IsVisible);
		Assert.False(GamerController.GetGamer(0).gamerInfo.isCreated);

		Assert.True(EngineLoop.Click(GAMER1));
		TestGame.Frames(5);
		Assert.Equal(0, GamerController.selectedGamerIdx);
		Assert.True(GamerController.gamer.gamerInfo.isCreated);
		Assert.False(IntroSelectGamerWindow.IsVisible);
		Assert.True(MenuWindow.IsVisible);
		Assert.NotNull(GameObject.Find("UI/MenuWindow/container/NewGame"));
		Assert.Null(GameObject.Find("UI/MenuWindow/container/Continue")); // nothing to continue yet

		Assert.True(EngineLoop.Click("UI/MenuWindow/container/NewGame"));
		TestGame.Frames(60);
		Assert.NotEqual(EGlobalStateType.MENU, GlobalSequenceController.GetCurrentState().id);
		// Starting a new game passes through the cinematic state once, and the gamer's stats count
		// that activation.
		Assert.Equal(1, GamerController.gamer.statsInfo.STATES_ACTIVATED[EGlobalStateType.CINEMATIC].value);
		Assert.False(MenuWindow.IsInitialized);
		// The key is set and never released here. The church must become active within 150 frames,
		// which is 5 s of game time at 1/30 s a frame.
		Input.SetKey(KeyCode.Return, true); // held, it skips the cinematic (7.3 s)
		Assert.True(TestGame.Until(() => TestGame.IsActive(EGlobalStateType.CHURCH), 150));
	}

	[Fact]
	public void DeletePopupAnswersItsCallbackNoKeepsYesDeletes()
	{
		TestGame.Reset();
		TestGame.StartToMenu();
		EngineLoop.Click(GAMER1);
		TestGame.Frames(5);
		EngineLoop.Click("UI/MenuWindow/container/ChangeGamer");
		TestGame.Frames(5);
		Assert.False(GamerController.isSelected);
		Assert.True(IntroSelectGamerWindow.IsVisible);

		// Delete mode is switched on first, so the next slot click opens the confirmation popup
		// instead of selecting the slot.
		EngineLoop.Click("UI/IntroSelectGamerWindow/container/Delete");
		EngineLoop.Click(GAMER1);
		TestGame.Frames(5);
		Assert.True(PopupWindow.IsVisible);
		Assert.True(EngineLoop.Click("UI/PopupWindow/container/No"));
		TestGame.Frames(5);
		Assert.False(PopupWindow.IsVisible);
		Assert.True(GamerController.GetGamer(0).gamerInfo.isCreated);

		EngineLoop.Click("UI/IntroSelectGamerWindow/container/Delete");
		EngineLoop.Click(GAMER1);
		TestGame.Frames(5);
		Assert.True(EngineLoop.Click("UI/PopupWindow/container/Yes"));
		TestGame.Frames(5);
		Assert.False(PopupWindow.IsVisible);
		Assert.False(GamerController.GetGamer(0).gamerInfo.isCreated);
		Assert.False(GamerController.isSelected);
	}

	[Fact]
	public void TheMouseRestingOnAnInventoryItemShowsItsTooltip()
	{
		TestGame.Reset();
		TestGame.StartToMenu();
		EngineLoop.Click(GAMER1);
		TestGame.Frames(5);
		EngineLoop.Click("UI/MenuWindow/container/NewGame");
		// The click on the HUD's Inventory button is retried each frame until it succeeds, for up
		// to 900 frames, while the new game reaches the church.
		Assert.True(TestGame.Until(() => EngineLoop.Click("UI/ChurchHUDWindow/container/Inventory"), 900));
		TestGame.Frames(5);
		const string ITEM = "UI/ManagementWindow/container/Inventory/Backpack/ItemTemplate(Clone)#1";
		BaseItemEntity item = GameDictionaries.GetBaseItemEntityById(EngineLoop.Find(ITEM).GetComponent<InventoryItem>().itemInfo.itemId);

		// The mouse moves onto the item without clicking, so the tooltip header comes from
		// hovering alone.
		TestGame.Mouse(ITEM, false);
		PopupTooltipHeader header = Object.FindObjectOfType<PopupTooltip>().GetComponentInChildren<PopupTooltipHeader>();
		Assert.Equal(LocaleResources.GetStringByName(item.NameLocaleKey), header.transform.Find("Title").GetComponent<Text>().text);
		Assert.Equal(Item.ToLocalizedType(item), header.transform.Find("Desc").GetComponent<Text>().text);

		// Moving the mouse away from the item removes the header within two frames.
		Input.mousePosition = Vector3.zero;
		TestGame.Frames(2);
		Assert.Null(Object.FindObjectOfType<PopupTooltip>().GetComponentInChildren<PopupTooltipHeader>());
	}

	[Fact]
	public void EscapeInBattleOpensThePauseWindowWhoseSettingsOpenAndEscapeClosesThem()
	{
		TestGame.Reset();
		TestGame.StartToMenu();
		EngineLoop.Click(GAMER1);
		TestGame.Frames(5);
		// ClickGUI presses on-screen controls by their text, and these lead into a custom battle.
		EngineLoop.ClickGUI("v");
		TestGame.Frames(5);
		EngineLoop.ClickGUI("Custom battle");
		Assert.True(TestGame.Until(() => TestGame.IsActive(EGlobalStateType.BATTLE)));
		TestGame.Press(KeyCode.Escape);
		Assert.True(PauseWindow.IsVisible);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(EngineLoop.Click("UI/PauseWindow/container/Settings"));
		// Time scale is only checked back at 1 after the last Escape has closed the settings.
		TestGame.Press(KeyCode.Escape);
		Assert.False(PauseWindow.IsVisible);
		Assert.True(SettingsWindow.IsVisible);
		TestGame.Press(KeyCode.Escape);
		Assert.False(SettingsWindow.IsVisible);
		Assert.Equal(1f, Time.timeScale);
	}
}
