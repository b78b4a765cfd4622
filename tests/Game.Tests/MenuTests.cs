using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	private const string GAMER1 = "UI/IntroSelectGamerWindow/container/Gamers/Gamer1";

	[Fact]
	public void EmptySlotCreatesAGamerAndNewGameLeadsToTheIntroCinematic()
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
		Assert.Equal(1, GamerController.gamer.statsInfo.STATES_ACTIVATED[EGlobalStateType.CINEMATIC].value);
		Assert.False(MenuWindow.IsInitialized);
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
		TestGame.Reset();
		TestGame.StartToMenu();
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
