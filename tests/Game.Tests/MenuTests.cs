using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	private const string GAMER1 = "UI/IntroSelectGamerWindow/container/Gamers/Gamer1";

	/// <summary> A fresh start run until the menu is active, with no gamer saved and no setting kept. Gamer keeps the save folder
	/// of its first use (Unity's never changes), so the start runs on that folder, emptied; the handlers an earlier test's
	/// states left on the profile and scene events are dropped. </summary>
	public static void StartToMenu()
	{
		TestGame.Reset();
		string saves = (string)typeof(Gamer).GetField("mtApplicationPath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Assert.Contains("game-tests-", saves);
		Application.persistentDataPath = saves.TrimEnd('/');
		if (Directory.Exists(saves + "Saves"))
		{
			Directory.Delete(saves + "Saves", true);
		}
		File.Delete(saves + "PlayerPrefs.json");
		GamerController.onSelected = null;
		GamerController.onDeselected = null;
		LoadSceneController.onSceneLoaded = null;
		new GameObject(TypeOf<GlobalSequenceController>.Name).AddComponent<GlobalSequenceController>();
		RunUntil(EGlobalStateType.MENU);
	}

	private static void RunUntil(EGlobalStateType state)
	{
		for (int i = 0; i < 600; i++)
		{
			IGlobalState current = GlobalSequenceController.GetCurrentState();
			if (current != null && current.id == state && current.activeType == EGlobalStateActivateType.ACTIVE)
			{
				TestGame.Frames(10);
				return;
			}
			TestGame.Frames(1);
		}
		Assert.Fail("state " + state + " not reached");
	}

	[Fact]
	public void EmptySlotCreatesAGamerAndNewGameLeadsToTheIntroCinematic()
	{
		StartToMenu();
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
		Assert.Equal(1, GamerController.gamer.statsInfo.STATES_ACTIVATED[EGlobalStateType.CINEMATIC].value);
		Assert.False(MenuWindow.IsInitialized);
	}

	[Fact]
	public void DeletePopupAnswersItsCallbackNoKeepsYesDeletes()
	{
		StartToMenu();
		EngineLoop.Click(GAMER1);
		TestGame.Frames(5);
		EngineLoop.Click("UI/MenuWindow/container/ChangeGamer");
		TestGame.Frames(5);
		Assert.False(GamerController.isSelected);
		Assert.True(IntroSelectGamerWindow.IsVisible);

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
	public void ItemTooltipShowsTheItemsNameTypeAndAmount()
	{
		StartToMenu();
		BaseItemEntity herb = GameDictionaries.GetBaseItemEntityById(4);
		ItemInfo herbs = new ItemInfo(4, 3);

		GlobalTooltipsController.AddExternalPopupTooltip(new PopupTooltipData(new Rect(10, 10, 40, 40), Vector2.zero, new ItemPopupTooltipData(herbs, null)));
		TestGame.Frames(2);

		PopupTooltip tooltip = Object.FindObjectOfType<PopupTooltip>();
		PopupTooltipHeader header = tooltip.GetComponentInChildren<PopupTooltipHeader>();
		Assert.NotNull(header);
		Assert.Equal(LocaleResources.GetStringByName(herb.NameLocaleKey), header.transform.Find("Title").GetComponent<Text>().text);
		Assert.Equal(Item.ToLocalizedType(herb), header.transform.Find("Desc").GetComponent<Text>().text);
		Assert.NotNull(tooltip.GetComponentInChildren<PopupTooltipKeyValueText>());

		Assert.True(GlobalTooltipsController.RemoveExternalPopupTooltip());
		TestGame.Frames(2);
		Assert.Null(tooltip.GetComponentInChildren<PopupTooltipHeader>());
	}
}
