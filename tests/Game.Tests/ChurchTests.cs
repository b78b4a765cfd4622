/*
 * Plays the church as a user would: a new game from the first gamer slot, the intro cinematic,
 * then clicks, hovers and drags on its windows. The tests cover NPC dialogue and quests, the
 * tutorial, crafting, fitting and research in the management window, the bestiary, and the
 * full-party check before the world map. Results are read from GamerController.gamer's inventory,
 * quest and party data.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class ChurchTests
{
	private const string ANSWER = "UI/DialogueWindow/container/Answers/AnswerButton(Clone)";
	private const string CRAFT = "UI/ManagementWindow/container/Craft/", HUD = "UI/ChurchHUDWindow/container/";

	/// <summary> Menu, the first slot, a new game: the intro cinematic plays its subtitles and leads to the church. </summary>
	private static void ToChurch()
	{
		TestGame.Reset();
		TestGame.StartToMenu();
		Assert.True(EngineLoop.Click("UI/IntroSelectGamerWindow/container/Gamers/Gamer1"));
		TestGame.Frames(5);
		Assert.True(EngineLoop.Click("UI/MenuWindow/container/NewGame"));
		// While Find gives null, the ?. chain yields a null length and null > 0 is false, so Until
		// keeps stepping until the subtitles show text.
		Assert.True(Until(() => GameObject.Find("UI/CinematicWindow/container/Cinematic/Intro(Clone)/Subtitles")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0));
		Assert.True(Until(() => IsActive(EGlobalStateType.CHURCH)));
		TestGame.Frames(10);
	}

	/// <summary>
	/// A static method of this class is chosen before the using-static TestGame.Until, so every
	/// one-argument Until in this class gets the 900 limit.
	/// </summary>
	private static bool Until(Func<bool> done)
	{
		return TestGame.Until(done, 900);
	}

	/// <summary>
	/// Clicks the first answer once per count, waiting for each button to appear and giving the
	/// dialogue two frames to move on.
	/// </summary>
	private static void Answer(int times)
	{
		for (int i = 0; i < times; i++)
		{
			Assert.True(Until(() => EngineLoop.Click(ANSWER)));
			TestGame.Frames(2);
		}
	}

	/// <summary>
	/// Sums every stack of itemId across backpack and cargo and skips empty slots, so moving a
	/// stack between the two leaves the total unchanged.
	/// </summary>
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
		AbstractObjectIn hovered = null;
		// Records the last object the cursor entered, so a hover that reaches nothing leaves
		// hovered unchanged.
		ChurchController.Cursor.onHoverEnter += x => hovered = x;
		TestGame.Mouse("Knight(Clone)"); // a hero says his banter
		Assert.IsType<CharacterInChurch>(hovered);
		Assert.NotNull(EngineLoop.Find(HUD + "Banters/BanterItem(Clone)"));
		Assert.True(EngineLoop.Click(HUD + "StateButtons/Right"));
		TestGame.Frames(30);
		Assert.True(EngineLoop.Click(HUD + "Inventory"));
		// Cleared so the covered Abbot can be checked: hovered must stay null while the window is
		// open.
		hovered = null;
		TestGame.Mouse("Abbot(Clone)"); // the window covers him
		Assert.Null(hovered);
		Assert.True(EngineLoop.Click("UI/ManagementWindow/container/Close"));
		Assert.False(DialogueWindow.IsVisible);

		TestGame.Mouse("Abbot(Clone)");
		Assert.IsType<NPCInChurch>(hovered);
		Answer(2); // the quest, the briefing
		Assert.True(Until(() => EngineLoop.Click(ANSWER + "#2"))); // No
		NPCQuestInfo quest = GamerController.gamer.questsInfo.GetQuestById(1);
		Assert.Equal(EQuestInfoStatus.SPAWNED, quest.status);
		Assert.True(TutorialWindow.IsVisible); // its trigger: the first dialogue closed
		Assert.True(EngineLoop.Click("UI/TutorialWindow/container/Close"));
		TestGame.Frames(2);
		TestGame.Mouse("Abbot(Clone)");
		Answer(3); // Yes
		Assert.Equal(EQuestInfoStatus.IN_PROGRESS, quest.status);
		Assert.Equal(new[] { 3 }, GamerController.gamer.tutorialInfo.completedIds);
		// Two kills of monster 101 are recorded directly on the quest's first state, and the
		// Abbot's next dialogue must then pay 50 gold.
		quest.states[0].IncrementKillsByMonsterId(101);
		quest.states[0].IncrementKillsByMonsterId(101);
		uint gold = Amount(1);
		TestGame.Mouse("Abbot(Clone)");
		Answer(2); // the completion phrase
		Assert.Equal(gold + 50, Amount(1));
		Assert.True(GamerController.gamer.questsInfo.IsQuestCompleted(EQuestType.NPC, 1));

		TestGame.Mouse("Blacksmith(Clone)");
		Answer(1);
		uint herbs = Amount(4);
		Assert.True(EngineLoop.Click(CRAFT + "List/Scroll/Next")); // the rage tonic
		Assert.Equal(12, EngineLoop.Find(CRAFT + "List/Info/Result").GetComponent<InventoryItem>().itemInfo.itemId);
		// Crafting the tonic uses up one herb (item 4).
		Assert.True(EngineLoop.Click(CRAFT + "List/Info/Craft"));
		Assert.Equal(herbs - 1, Amount(4));
		Assert.True(EngineLoop.Click(CRAFT + "List/Scroll/Prev"));
		Assert.False(EngineLoop.Click(CRAFT + "List/Info/Craft")); // the healing potion: two herbs
		// Writes the gamer to file and loads it into a new Gamer for slot 1, so the crafted tonic
		// must survive the save.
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
		// Only tutorial 2, the one for the first battle, is completed.
		Assert.Equal(new[] { 2 }, GamerController.gamer.tutorialInfo.completedIds);
	}

	/// <summary> A user's drag with the mouse from one UI object to another, held past the window's 0.1 s. </summary>
	private static void Drag(string from, string to)
	{
		Input.mousePosition = TestGame.Center(from);
		Input.SetKey(KeyCode.Mouse0, true);
		TestGame.Frames(6);
		Input.mousePosition = TestGame.Center(to);
		TestGame.Frames(1);
		Input.SetKey(KeyCode.Mouse0, false);
		TestGame.Frames(2);
	}

	[Fact]
	public void DraggedItemsAreFittedAndTakenOffAndResearchIsPaidFromTheCargo()
	{
		ToChurch();
		const string WINDOW = "UI/ManagementWindow/container/", INV = WINDOW + "Inventory/", GROUP = WINDOW + "Abilities/Panel/Items/GroupItem(Clone)#2";
		const string CARGO = INV + "Cargo/ItemTemplate(Clone)", HERO = INV + "Characters/CharacterItem(Clone)", WEAPON = HERO + "/Fitting/Weapon", RESEARCH = WINDOW + "Abilities/Panel/GroupInfo/Research";
		CharacterInfo hero = GamerController.gamer.partyInfo.party[0];
		// Puts items 21 and 12 in the cargo so they can be dragged from there.
		foreach (int id in new[] { 21, 12 })
		{
			Assert.True(GamerController.gamer.inventoryInfo.AddItem(new ItemInfo(id, 1), EInventoryLocation.CARGO));
		}
		Assert.True(EngineLoop.Click(HUD + "Inventory"));
		Assert.True(EngineLoop.Click(WINDOW + "Tabs/Abilities/Folded"));
		Assert.True(EngineLoop.Click(GROUP));
		Assert.False(EngineLoop.Click(RESEARCH)); // its 20 gold are in the backpack

		Assert.True(EngineLoop.Click(WINDOW + "Tabs/Inventory/Folded"));
		TestGame.Frames(2);
		Drag(CARGO, HERO + "/Fitting/Armor"); // not its slot
		Assert.Null(hero.fitting[EFittingItemSlot.ARMOR]);
		Drag(CARGO, WEAPON);
		Assert.Equal(21, hero.fitting[EFittingItemSlot.WEAPON].itemId);
		// Dragging the weapon back to cargo slot #4 takes it off the hero, and the total of item
		// 21 stays 1.
		Drag(WEAPON, CARGO + "#4");
		Assert.Null(hero.fitting[EFittingItemSlot.WEAPON]);
		Assert.Equal(1u, Amount(21));
		// Dropping the second cargo item on the hero uses it and raises his rage to 2.
		Drag(CARGO + "#2", HERO);
		Assert.Equal(2, hero.curRage);
		Drag(INV + "Backpack/ItemTemplate(Clone)", CARGO + "#5"); // the gold
		Assert.True(EngineLoop.Click(INV + "CargoScroll/Next"));
		TestGame.Frames(1);
		// After one page of the cargo scroll, the first slot shown is 25.
		Assert.Equal(25, EngineLoop.Find(CARGO).GetComponent<ManagementWindowInventoryItem>().slotId);

		Assert.True(EngineLoop.Click(WINDOW + "Tabs/Abilities/Folded"));
		Assert.True(EngineLoop.Click(GROUP));
		// With the gold now in the cargo, the research goes through and leaves 30 gold.
		Assert.True(EngineLoop.Click(RESEARCH));
		Assert.True(hero.IsAbilityGroupResearched(1));
		Assert.Equal(30u, Amount(1));

		Assert.True(EngineLoop.Click(WINDOW + "Tabs/Bestiary/Folded"));
		Assert.True(EngineLoop.Click(WINDOW + "Bestiary/List/Scroll/Next")); // the fourth hero
		Assert.True(EngineLoop.Click(WINDOW + "Bestiary/Tabs/Sinlords/Folded"));
		TestGame.Frames(1);
		Assert.True(EngineLoop.Click(WINDOW + "Bestiary/List/Items/CharacterItem(Clone)"));
		// The first Sinlord listed must show Pride's name key.
		Assert.Equal("Characters/Pride/Name", EngineLoop.Find(WINDOW + "Bestiary/List/Info/Name").GetComponent<LocalizedText>().LocaleKey);
	}

	[Fact]
	public void PartyMustBeFullToLeaveForTheWorldMapWhereALocationAndDifficultyStartIt()
	{
		ToChurch();
		const string PARTY = "UI/ChurchCharactersWindow/container/", LOCATION = "SceneWorldMap/WorldMapController/Location2";
		Assert.True(EngineLoop.Click(HUD + "FuncButtons/Characters"));
		// Clicking a party member takes it out, so the party is no longer full.
		Assert.True(Until(() => EngineLoop.Click(PARTY + "Party/CharacterItem(Clone)")));
		Assert.True(EngineLoop.Click(PARTY + "Close"));
		Assert.False(GamerController.gamer.partyInfo.IsPartyFull());
		Assert.True(EngineLoop.Click(HUD + "StateButtons/Table"));
		Assert.True(Until(() => EngineLoop.Click(HUD + "FuncButtons/ExitToWorldMap")));
		Assert.True(Until(() => EngineLoop.Click("UI/PopupWindow/container/Yes"))); // the party is not full: choose it
		Assert.True(Until(() => EngineLoop.Click(PARTY + "Reserved/CharacterItem(Clone)")));
		Assert.True(EngineLoop.Click(PARTY + "Close"));
		Assert.True(GamerController.gamer.partyInfo.IsPartyFull());
		// Filling the party from the reserve keeps the game in the church; only the next exit
		// click leads to the world map.
		Assert.True(IsActive(EGlobalStateType.CHURCH));

		Assert.True(EngineLoop.Click(HUD + "FuncButtons/ExitToWorldMap"));
		Assert.True(Until(() => IsActive(EGlobalStateType.WORLD_MAP)));
		TestGame.Frames(10);
		// The first Mouse call, passed false, must show the location's name; the second must open
		// its difficulty choice.
		TestGame.Mouse(LOCATION, false);
		Assert.NotNull(EngineLoop.Find("UI/WorldMapHUDWindow/LocationItem(Clone)/container")); // its name shows
		TestGame.Mouse(LOCATION);
		Assert.True(Until(() => EngineLoop.Click("UI/WorldMapLocationWindow/container/Difficulties/Boss")));
		Assert.True(Until(() => IsActive(EGlobalStateType.ROGUE_LIKE_LOCATION)));
		// Choosing Boss on Location2 makes location 2 the current one.
		Assert.Equal(2, GamerController.gamer.actsInfo.currentLocationId);
	}
}
