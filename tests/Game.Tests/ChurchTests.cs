using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class ChurchTests
{
	private const string ANSWER = "UI/DialogueWindow/container/Answers/AnswerButton(Clone)";
	private const string CRAFT = "UI/ManagementWindow/container/Craft/";

	/// <summary> Menu, the first slot, a new game: the intro cinematic plays its subtitles and leads to the church. </summary>
	private static void ToChurch()
	{
		TestGame.Reset();
		TestGame.StartToMenu();
		Assert.True(EngineLoop.Click("UI/IntroSelectGamerWindow/container/Gamers/Gamer1"));
		TestGame.Frames(5);
		Assert.True(EngineLoop.Click("UI/MenuWindow/container/NewGame"));
		Assert.True(Until(() => GameObject.Find("UI/CinematicWindow/container/Cinematic/Intro(Clone)/Subtitles")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0));
		Assert.True(Until(() => IsActive(EGlobalStateType.CHURCH)));
		TestGame.Frames(10);
	}

	private static bool Until(Func<bool> done)
	{
		return TestGame.Until(done, 900);
	}

	private static void Answer(int times)
	{
		for (int i = 0; i < times; i++)
		{
			Assert.True(Until(() => EngineLoop.Click(ANSWER)));
			TestGame.Frames(2);
		}
	}

	private static uint Amount(int itemId)
	{
		InventoryInfo inventory = GamerController.gamer.inventoryInfo;
		return (uint)inventory.backpack.Concat(inventory.cargo).Where(x => x != null && x.itemId == itemId).Sum(x => x.amount);
	}

	[Fact]
	public void ChurchShowsItsNpcsTheAbbotGivesHisQuestAndTheBlacksmithCraftsWhatTheInventoryAffords()
	{
		ToChurch();
		Assert.Equal(2, ChurchController.GetNPCs().Count);
		Assert.True(ChurchHUDWindow.IsVisible);

		Assert.True(EngineLoop.Click("Abbot(Clone)"));
		Answer(2); // the quest, the briefing
		Assert.True(Until(() => EngineLoop.Click(ANSWER + "#2"))); // No
		NPCQuestInfo quest = GamerController.gamer.questsInfo.GetQuestById(1);
		Assert.Equal(EQuestInfoStatus.SPAWNED, quest.status);
		Assert.True(TutorialWindow.IsVisible); // its trigger: the first dialogue closed
		Assert.True(EngineLoop.Click("UI/TutorialWindow/container/Close"));
		TestGame.Frames(2);
		Assert.True(EngineLoop.Click("Abbot(Clone)"));
		Answer(3); // Yes
		Assert.Equal(EQuestInfoStatus.IN_PROGRESS, quest.status);
		Assert.Equal(new[] { 3 }, GamerController.gamer.tutorialInfo.completedIds);
		quest.states[0].IncrementKillsByMonsterId(101);
		quest.states[0].IncrementKillsByMonsterId(101);
		uint gold = Amount(1);
		Assert.True(EngineLoop.Click("Abbot(Clone)"));
		Answer(2); // the completion phrase
		Assert.Equal(gold + 50, Amount(1));
		Assert.True(GamerController.gamer.questsInfo.IsQuestCompleted(EQuestType.NPC, 1));

		Assert.True(EngineLoop.Click("Blacksmith(Clone)"));
		Answer(1);
		uint herbs = Amount(4);
		Assert.True(EngineLoop.Click(CRAFT + "List/Scroll/Next")); // the rage tonic
		Assert.Equal(12, EngineLoop.Find(CRAFT + "List/Info/Result").GetComponent<InventoryItem>().itemInfo.itemId);
		Assert.True(EngineLoop.Click(CRAFT + "List/Info/Craft"));
		Assert.Equal(herbs - 1, Amount(4));
		Assert.True(EngineLoop.Click(CRAFT + "List/Scroll/Prev"));
		Assert.False(EngineLoop.Click(CRAFT + "List/Info/Craft")); // the healing potion: two herbs
		Assert.True(GamerController.FlushToFile());
		Gamer restarted = new Gamer(1);
		Assert.True(restarted.Load() && restarted.inventoryInfo.ContainsItem(12, EInventoryLocation.BACKPACK, EInventoryLocation.CARGO));
	}

	[Fact]
	public void BattleTutorialShowsAtTheFirstBattle()
	{
		TestGame.Reset();
		TestGame.StartToMenu();
		Assert.True(EngineLoop.Click("UI/IntroSelectGamerWindow/container/Gamers/Gamer1"));
		TestGame.Frames(5);
		EngineLoop.ClickGUI("v");
		TestGame.Frames(5);
		EngineLoop.ClickGUI("Custom battle");
		Assert.True(Until(() => TutorialWindow.IsVisible));
		Assert.Equal(new[] { 2 }, GamerController.gamer.tutorialInfo.completedIds);
	}

	[Fact]
	public void FittingItemGoesOnlyInItsSlotAndTheOneItReplacesGoesBackToTheInventory()
	{
		TestGame.Reset();
		TestGame.StartToMenu();
		Assert.True(GamerController.Select(0));
		Gamer gamer = GamerController.gamer;
		CharacterInfo hero = gamer.partyInfo.party[0];
		int herbSlot = Array.FindIndex(gamer.inventoryInfo.backpack, x => x != null && x.itemId == 4);
		ItemInfo sword = new ItemInfo(21, 1), second = new ItemInfo(21, 1);
		Assert.True(gamer.inventoryInfo.AddItem(sword, EInventoryLocation.CARGO));
		int swordSlot = gamer.inventoryInfo.cargo.IndexOf(sword);

		Assert.False(gamer.ItemDressUp(hero, swordSlot, EInventoryLocation.CARGO, EFittingItemSlot.ARMOR));
		Assert.False(gamer.ItemDressUp(hero, herbSlot, EInventoryLocation.BACKPACK, EFittingItemSlot.WEAPON));
		Assert.Null(hero.fitting[EFittingItemSlot.WEAPON]);

		Assert.True(gamer.ItemDressUp(hero, swordSlot, EInventoryLocation.CARGO, EFittingItemSlot.WEAPON));
		Assert.Same(sword, hero.fitting[EFittingItemSlot.WEAPON]);
		Assert.DoesNotContain(sword, gamer.inventoryInfo.cargo);

		Assert.True(gamer.inventoryInfo.AddItem(second, EInventoryLocation.CARGO));
		int secondSlot = gamer.inventoryInfo.cargo.IndexOf(second);
		Assert.True(gamer.ItemDressUp(hero, secondSlot, EInventoryLocation.CARGO, EFittingItemSlot.WEAPON));
		Assert.Same(second, hero.fitting[EFittingItemSlot.WEAPON]);
		Assert.Same(sword, gamer.inventoryInfo.GetItemBySlot(secondSlot, EInventoryLocation.CARGO));

		Assert.True(gamer.ItemPullOff(hero, EFittingItemSlot.WEAPON));
		Assert.Null(hero.fitting[EFittingItemSlot.WEAPON]);
		Assert.Contains(second, gamer.inventoryInfo.cargo);
		Assert.False(gamer.ItemReplace(hero, EFittingItemSlot.WEAPON, gamer.partyInfo.party[1], EFittingItemSlot.ARMOR));
	}

	/// <summary> A user's drag with the mouse from one UI object to another, held past the window's 0.1 s. </summary>
	private static void Drag(string from, string to)
	{
		Input.mousePosition = Center(from);
		Input.SetKey(KeyCode.Mouse0, true);
		TestGame.Frames(6);
		Input.mousePosition = Center(to);
		TestGame.Frames(1);
		Input.SetKey(KeyCode.Mouse0, false);
		TestGame.Frames(2);
	}

	private static Vector3 Center(string path)
	{
		RectTransform rect = (RectTransform)EngineLoop.Find(path).transform;
		return rect.TransformPoint(rect.rect.center);
	}

	[Fact]
	public void DraggedItemsAreFittedAndTakenOffAndResearchIsPaidFromTheCargo()
	{
		ToChurch();
		if (UnityEngine.Object.FindObjectOfType<UniversalInputBehaviour>() == null)
		{
			new GameObject("UniversalInput").AddComponent<UniversalInputBehaviour>(); // UniversalInput's static start made it once, before an earlier test's reset
		}
		const string WINDOW = "UI/ManagementWindow/container/", INV = WINDOW + "Inventory/", GROUP = WINDOW + "Abilities/Panel/Items/GroupItem(Clone)#2";
		const string WEAPON = INV + "Characters/CharacterItem(Clone)/Fitting/Weapon", RESEARCH = WINDOW + "Abilities/Panel/GroupInfo/Research";
		CharacterInfo hero = GamerController.gamer.partyInfo.party[0];
		Assert.True(GamerController.gamer.inventoryInfo.AddItem(new ItemInfo(21, 1), EInventoryLocation.CARGO));
		Assert.True(EngineLoop.Click("UI/ChurchHUDWindow/container/Inventory"));
		Assert.True(EngineLoop.Click(WINDOW + "Tabs/Abilities/Folded"));
		Assert.True(EngineLoop.Click(GROUP));
		Assert.False(EngineLoop.Click(RESEARCH)); // its 20 gold are in the backpack

		Assert.True(EngineLoop.Click(WINDOW + "Tabs/Inventory/Folded"));
		TestGame.Frames(2);
		Drag(INV + "Cargo/ItemTemplate(Clone)", WEAPON);
		Assert.Equal(21, hero.fitting[EFittingItemSlot.WEAPON].itemId);
		Drag(WEAPON, INV + "Cargo/ItemTemplate(Clone)#4");
		Assert.Null(hero.fitting[EFittingItemSlot.WEAPON]);
		Assert.Equal(1u, Amount(21));
		Drag(INV + "Backpack/ItemTemplate(Clone)", INV + "Cargo/ItemTemplate(Clone)#5"); // the gold
		Assert.True(EngineLoop.Click(INV + "CargoScroll/Next"));
		TestGame.Frames(1);
		Assert.Equal(25, EngineLoop.Find(INV + "Cargo/ItemTemplate(Clone)").GetComponent<ManagementWindowInventoryItem>().slotId);

		Assert.True(EngineLoop.Click(WINDOW + "Tabs/Abilities/Folded"));
		Assert.True(EngineLoop.Click(GROUP));
		Assert.True(EngineLoop.Click(RESEARCH));
		Assert.True(hero.IsAbilityGroupResearched(1));
		Assert.Equal(30u, Amount(1));

		Assert.True(EngineLoop.Click(WINDOW + "Tabs/Bestiary/Folded"));
		Assert.True(EngineLoop.Click(WINDOW + "Bestiary/List/Scroll/Next")); // the fourth hero
		Assert.True(EngineLoop.Click(WINDOW + "Bestiary/Tabs/Sinlords/Folded"));
		TestGame.Frames(1);
		Assert.True(EngineLoop.Click(WINDOW + "Bestiary/List/Items/CharacterItem(Clone)"));
		Assert.Equal("Characters/Pride/Name", EngineLoop.Find(WINDOW + "Bestiary/List/Info/Name").GetComponent<LocalizedText>().LocaleKey);
	}

	[Fact]
	public void PartyMustBeFullToLeaveForTheWorldMapWhereALocationAndDifficultyStartIt()
	{
		ToChurch();
		const string HUD = "UI/ChurchHUDWindow/container/", PARTY = "UI/ChurchCharactersWindow/container/";
		Assert.True(EngineLoop.Click(HUD + "FuncButtons/Characters"));
		Assert.True(Until(() => EngineLoop.Click(PARTY + "Party/CharacterItem(Clone)")));
		Assert.True(EngineLoop.Click(PARTY + "Close"));
		Assert.False(GamerController.gamer.partyInfo.IsPartyFull());
		Assert.True(EngineLoop.Click(HUD + "StateButtons/Table"));
		Assert.True(Until(() => EngineLoop.Click(HUD + "FuncButtons/ExitToWorldMap")));
		Assert.True(Until(() => EngineLoop.Click("UI/PopupWindow/container/Yes"))); // the party is not full: choose it
		Assert.True(Until(() => EngineLoop.Click(PARTY + "Reserved/CharacterItem(Clone)")));
		Assert.True(EngineLoop.Click(PARTY + "Close"));
		Assert.True(GamerController.gamer.partyInfo.IsPartyFull());
		Assert.True(IsActive(EGlobalStateType.CHURCH));

		Assert.True(EngineLoop.Click(HUD + "FuncButtons/ExitToWorldMap"));
		Assert.True(Until(() => IsActive(EGlobalStateType.WORLD_MAP)));
		Assert.True(Until(() => EngineLoop.Click("UI/WorldMapHUDWindow/LocationItem(Clone)")));
		Assert.True(Until(() => EngineLoop.Click("UI/WorldMapLocationWindow/container/Difficulties/Boss")));
		Assert.True(Until(() => IsActive(EGlobalStateType.ROGUE_LIKE_LOCATION)));
		Assert.Equal(1, GamerController.gamer.actsInfo.currentLocationId);
	}
}
