/*
 * Plays rogue-like locations end to end. A helper starts a new game, goes from the church to the
 * world map and enters a location's boss difficulty. Tests then act on the map through the HUD,
 * simulated tile clicks and event window buttons. Events are forced onto a free neighbour of the
 * party with Swapper.UpdateTile, so the checks do not depend on what the map placed there. Unity's
 * random state is seeded before map creation and before rolls, so maps and results repeat.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using UnityEngine;
using static TestGame;
using static RogueLikeController;

public class RogueLikeTests
{
	/// <summary> A new game, the church's way to the world map, its first location's boss difficulty pressed (the map's seed drawn from the random state). </summary>
	private static void EnterLocation(int randomState = 1)
	{
		Reset();
		StartToMenu();
		Assert.True(EngineLoop.Click("UI/IntroSelectGamerWindow/container/Gamers/Gamer1"));
		// The frames between clicks let each window finish opening before the next click.
		Frames(10);
		Assert.True(EngineLoop.Click("UI/MenuWindow/container/NewGame"));
		Frames(10);
		Assert.True(Until(() => IsActive(EGlobalStateType.CHURCH)));
		Frames(10);
		// The Table state button is pressed first. The ExitToWorldMap click is then retried each
		// frame until it succeeds.
		Assert.True(EngineLoop.Click("UI/ChurchHUDWindow/container/StateButtons/Table"));
		Assert.True(Until(() => EngineLoop.Click("UI/ChurchHUDWindow/container/FuncButtons/ExitToWorldMap")));
		Assert.True(Until(() => IsActive(EGlobalStateType.WORLD_MAP)));
		Assert.True(Until(() => EngineLoop.Click("UI/WorldMapHUDWindow/LocationItem(Clone)")));
		// Seeding right before the difficulty click fixes the map's seed, which
		// TheSameSeedGivesTheSameMap depends on.
		UnityEngine.Random.InitState(randomState);
		Assert.True(Until(() => EngineLoop.Click("UI/WorldMapLocationWindow/container/Difficulties/Boss")));
		// Waiting for isStarted as well as the state means the map and the party exist when
		// callers read them.
		Assert.True(Until(() => IsActive(EGlobalStateType.ROGUE_LIKE_LOCATION) && isStarted));
	}

	[Fact]
	public void ALocationChosenOnTheWorldMapIsPlayedUntilItsResultWindow()
	{
		EnterLocation();
		RogueLikeLocationInfo location = RogueLikeController.LocationInfo;
		Assert.True(location.isValid);
		Assert.NotNull(PartyInMap);
		RogueLikeTile camp = GetBestCampTile();
		Assert.Equal(location.GetPosition(ERogueLikePositionType.START), new Vector2i(camp.x, camp.y));

		CharacterInfo knight = GamerController.gamer.partyInfo.party[1];
		// After the knight loses 20 health, Prayer's heal must bring it to exactly 5 below its
		// maximum.
		knight.ChangeHealth(-20, default(ECharacterWeakness), 0);
		PressAbility(3); // the HUD's instant Prayer heals
		Assert.True(Until(() => knight.curHealth == knight.maxHealth - 5));
		CharacterInfo ranger = PressAbility(2); // Scout is aimed at the tile clicked next
		// The camp's first neighbour at distance 1 is the aim. A cooldown above zero shows that
		// the ability was spent.
		Click(GetNeighbours(camp.x, camp.y, 1)[0]);
		Assert.True(Until(() => ranger.abilityCooldown > 0));

		// FindBestCamp opens an event window, and its bottom button confirms the camp. After that,
		// the camp's turns penalty must equal the builtin gameplay setting.
		Assert.True(EngineLoop.Click("UI/RogueLikeMapHUDWindow/container/FindBestCamp"));
		Assert.True(Until(() => RogueLikeMapEventWindowV2.IsVisible));
		Frames(30);
		Assert.True(EngineLoop.Click("UI/RogueLikeMapEventWindowV2/container/Bottom/RogueLikeEventButtonWithText(Clone)"));
		Frames(30);
		Assert.False(RogueLikeMapEventWindowV2.IsVisible);
		Assert.Equal(BuiltinSettingsController.GameplayCampTurnsPenalty, camp.info.camp.turnsPenalty);

		RogueLikeTile battle = WalkToEvent(ERogueLikeTileType.BATTLE);
		Assert.True(EngineLoop.Click(EVENT_WINDOW + "Bottom/RogueLikeEventButtonWithText(Clone)"));
		Assert.True(Until(() => IsActive(EGlobalStateType.BATTLE)));
		// Inside the battle, the GUI controls hand control to the gamer and then kill the enemy
		// team. The result window's Continue is retried for up to 3000 frames.
		EngineLoop.ClickGUI("v");
		Assert.True(Until(() => BattleController.Control.isGamerControl));
		EngineLoop.ClickGUI("Kill enemy team");
		Assert.True(Until(() => EngineLoop.Click("UI/BattleResultWindow/container/Continue"), 3000));
		Assert.True(Until(() => IsActive(EGlobalStateType.ROGUE_LIKE_LOCATION) && isStarted));
		// Winning marks the battle tile visited. LocationInfo is fetched again here, and that
		// object is the one checked after fleeing.
		Assert.Equal(ERogueLikeTileStatus.VISITED, GetTile(battle.x, battle.y).status);
		location = RogueLikeController.LocationInfo;

		// Fleeing, confirmed with Yes in the popup, ends the run: the result is FLEE, the location
		// info is no longer valid and the gamer's current location id becomes INVALID.
		Assert.True(EngineLoop.Click("UI/RogueLikeMapHUDWindow/container/Flee"));
		Frames(10);
		Assert.True(EngineLoop.Click("UI/PopupWindow/container/Yes"));
		Assert.True(Until(() => RogueLikeMapResultWindow.IsVisible));
		Assert.Equal(ERogueLikeResult.FLEE, Result.Current);
		Assert.False(location.isValid);
		Assert.Equal(LocationInfo.INVALID, GamerController.gamer.actsInfo.currentLocationId);
	}

	/// <summary>
	/// Prefix of the event window button paths that tests and Press build on.
	/// </summary>
	private const string EVENT_WINDOW = "UI/RogueLikeMapEventWindowV2/container/";

	/// <summary> Makes a free tile beside the party an event of the kind (as a random event does) and clicks it: the party walks onto it. </summary>
	private static RogueLikeTile WalkToEvent(ERogueLikeTileType type)
	{
		// LAST_POSITION is where the party stands. Find takes the first available non-boss
		// neighbour, and UpdateTile must succeed in turning that tile into the event.
		Vector2i at = GetPosition(ERogueLikePositionType.LAST_POSITION);
		RogueLikeTile tile = GetNeighbours(at.x, at.y, 1).Find(t => t.status == ERogueLikeTileStatus.AVAILABLE && t.type != ERogueLikeTileType.BOSS);
		Assert.True(Swapper.UpdateTile(type, tile, RogueLikeController.LocationInfo));
		Click(tile);
		Assert.True(Until(() => RogueLikeMapEventWindowV2.IsVisible));
		// These frames let the event window build its contents before a button is pressed.
		Frames(30);
		return tile;
	}

	/// <summary>
	/// Counts restricted tiles over the whole grid, skipping null cells.
	/// </summary>
	private static int Walls() => GetTiles().Cast<RogueLikeTile>().Count(t => t != null && t.status == ERogueLikeTileStatus.RESTRICTED);

	/// <summary>
	/// Puts the mouse at the tile's screen position and holds the left button for one frame. No
	/// frame runs after the release.
	/// </summary>
	private static void Click(RogueLikeTile tile)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(tile.transform.position); // the user's click on it
		Input.SetKey(KeyCode.Mouse0, true);
		Frames(1);
		Input.SetKey(KeyCode.Mouse0, false);
	}

	/// <summary>
	/// Finds the HUD ability button whose character has the given base id, invokes its click
	/// handler directly and runs 10 frames. It returns that character so the caller can watch its
	/// health or cooldown. First throws if no such button exists.
	/// </summary>
	private static CharacterInfo PressAbility(int heroId)
	{
		RogueLikeMapHUDWindowAbilityButton item = Object.FindObjectsOfType<RogueLikeMapHUDWindowAbilityButton>().First(b => b.ability.characterInfo.baseId == heroId);
		item.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Frames(10);
		return item.ability.characterInfo;
	}

	/// <summary>
	/// Clicks an event window button by its relative path, then runs 90 frames (3 s) so the effects
	/// apply before the checks.
	/// </summary>
	private static void Press(string button)
	{
		Assert.True(EngineLoop.Click(EVENT_WINDOW + button));
		Frames(90);
	}

	[Fact]
	public void TheSameSeedGivesTheSameMap()
	{
		EnterLocation(5);
		int seed = Seed;
		// Each grid cell becomes its tile's name plus its act room id, or "-" for an empty cell,
		// so two maps can be compared as lists of strings.
		List<string> map = GetTiles().Cast<RogueLikeTile>().Select(t => t == null ? "-" : t.name + t.actRoomId).ToList();
		// Entering again resets the world and reseeds with 5, so both the seed and every cell must
		// match.
		EnterLocation(5);
		Assert.Equal(seed, Seed);
		Assert.Equal(map, GetTiles().Cast<RogueLikeTile>().Select(t => t == null ? "-" : t.name + t.actRoomId).ToList());
	}

	[Fact]
	public void MapEventsApplyTheirRules()
	{
		EnterLocation(2);
		RogueLikeLocationInfo l = RogueLikeController.LocationInfo;
		InventoryInfo inventory = GamerController.gamer.inventoryInfo;
		CharacterInfo hero = GamerController.gamer.partyInfo.party[1];
		int turns = l.turnsCount;
		// The wall count is taken before any event so it can be compared at the end.
		int walls = Walls();

		RogueLikeTile trap = WalkToEvent(ERogueLikeTileType.TRAP);
		Assert.Equal(new Vector2i(trap.x, trap.y), GetPosition(ERogueLikePositionType.LOGICAL_POSITION));
		int health = hero.curHealth;
		Press("Bottom/RogueLikeEventButtonWithText(Clone)");
		Assert.True(hero.curHealth < health);
		health = hero.curHealth;
		Assert.Equal(ERogueLikeTileStatus.VISITED, trap.status);
		// The trap hurts the hero, becomes visited and costs exactly one turn.
		Assert.Equal(turns + 1, l.turnsCount);

		int sinmeter = l.sinmeter;
		WalkToEvent(ERogueLikeTileType.FOUNTAIN);
		Press("Bottom/RogueLikeEventButtonWithText(Clone)");
		Assert.True(hero.curHealth > health);
		// The fountain heals and raises the sinmeter by exactly 5.
		Assert.Equal(sinmeter + 5, l.sinmeter);
		l.ChangeSinmeter(30, out _); // past a rate's threshold: its buffs join the location's in the HUD
		Assert.Equal(2, Object.FindObjectsOfType<GlobalBuffModifierItem>().Length);
		// Lowering the sinmeter by the same 30 leaves a single global buff.
		l.ChangeSinmeter(-30, out _);
		Assert.Single(GlobalBuffs.Buffs);

		RogueLikeTile chest = WalkToEvent(ERogueLikeTileType.CHEST);
		List<ItemInfo> loot = new List<ItemInfo>(chest.info.chest.items);
		// The chest's item list is copied before opening. After the two presses, each item must be
		// in the cargo with its amount.
		UnityEngine.Random.InitState(1);
		Press("Bottom/RogueLikeEventButtonWithText(Clone)");
		Press("Bottom/RogueLikeEventButtonWithText(Clone)");
		foreach (ItemInfo item in loot)
		{
			Assert.True(inventory.QueryFindRequiredInventoryItem(item.itemId, item.amount, EInventoryLocation.CARGO).isReady);
		}

		RogueLikeTile shop = WalkToEvent(ERogueLikeTileType.SHOP);
		ShopItemInfo ware = shop.info.shop.items[0];
		// Souls are counted over the backpack and the cargo together. Buying removes the ware from
		// the shop and takes exactly its price.
		uint souls = inventory.QueryFindRequiredInventoryItem(BuiltinSettingsController.GameplayCurrencySoulItemId, 1, EInventoryLocation.BACKPACK, EInventoryLocation.CARGO).totalAmount;
		Press("Right/RogueLikeEventBuyItemButton(Clone)");
		Assert.DoesNotContain(ware, shop.info.shop.items);
		Assert.Equal(souls - ware.price, inventory.QueryFindRequiredInventoryItem(BuiltinSettingsController.GameplayCurrencySoulItemId, 1, EInventoryLocation.BACKPACK, EInventoryLocation.CARGO).totalAmount);
		Press("Bottom/RogueLikeEventButtonWithText(Clone)");

		WalkToEvent(ERogueLikeTileType.ALTAR);
		Press("Bottom/RogueLikeEventScaleButton(Clone)#2"); // Touch: a buff on each hero, saved
		Assert.Equal(1, hero.buffManager.BuffsCount);
		Assert.Single(l.buffs[hero.baseId]);
		Assert.True(walls > 0 && walls == Walls()); // walls beside opened tiles stay

		for (int seed = 0; seed < 10; seed++) // a battle of one kind stops at its amount limit (the Mimic's is 1)
		{
			UnityEngine.Random.InitState(seed);
			// CreateEnemies gets one CharacterId (base 104, level 1) and must return exactly one
			// id under each of the ten seeds.
			Assert.Single(BattleController.CreateEnemies(new List<CharacterId> { new CharacterId(104, 1) }).ids);
		}
	}

	[Fact]
	public void MapPathsAvoidBlockedTilesAndTheMapIsSavedWithTheGamer()
	{
		EnterLocation();
		// The act map cheat is run with a null argument before any path is searched.
		new RogueLikeOpenActMapCheat().Run(null);
		RogueLikeLocationInfo location = RogueLikeController.LocationInfo;
		Vector2i start = location.GetPosition(ERogueLikePositionType.LAST_POSITION);
		RogueLikeTile boss = GetRegisteredTiles(ERogueLikeTileType.BOSS)[0];
		List<RogueLikeTile> path = RogueLikeController.Pathfinding.GetPath(start, boss);
		Assert.Same(boss, path.Last());
		Assert.DoesNotContain(path, t => t.status == ERogueLikeTileStatus.RESTRICTED);
		// The path's first tile gets the BLOCKED mark. ResetCache is called afterwards so the next
		// GetPath sees the mark.
		RogueLikeTile blocked = path[0];
		blocked.AddMark(ERogueLikeTileMark.BLOCKED);
		RogueLikeController.Pathfinding.ResetCache();
		List<RogueLikeTile> detour = RogueLikeController.Pathfinding.GetPath(start, boss);
		Assert.Same(boss, detour.Last());
		Assert.DoesNotContain(blocked, detour);
		// Asking for a path to a blocked tile gives an empty path.
		Assert.Empty(RogueLikeController.Pathfinding.GetPath(start, blocked));
		// On a 4 by 4 grid the callback refuses only node (0,2). Going from (1,0) to (0,3), the
		// result must hold 4 nodes.
		Assert.Equal(4, new Pathfinding.AStar(4, 4).Search(new Vector2i(1, 0), new Vector2i(0, 3), (node, from, to) => node.X != 0 || node.Y != 2).Count); // the shortest way round a wall

		Assert.True(location.turnsCount > 0);
		// Saves the location into the gamer and writes it to file. A fresh Gamer with the same id
		// is then loaded so its seed, turns, position and every tile can be compared.
		GamerController.gamer.Save(ELoadInfoMask.LOCATION, location.id);
		Assert.True(GamerController.FlushToFile());
		Gamer loaded = new Gamer(GamerController.gamer.id);
		Assert.True(loaded.Load());
		RogueLikeLocationInfo copy = loaded.GetLocationById(location);
		Assert.Equal(location.seed, copy.seed);
		Assert.Equal(location.turnsCount, copy.turnsCount);
		Assert.Equal(start, copy.GetPosition(ERogueLikePositionType.LAST_POSITION));
		for (int x = 0; x < location.width * location.height; x++)
		{
			// x runs over all width * height cells, split into column x % width and row x / width.
			// Null tiles become empty text through ?. on both sides.
			RogueLikeTileInfo a = location[x % location.width, x / location.width], b = copy[x % location.width, x / location.width];
			Assert.Equal(a?.type + " " + a?.status + a?.mark, b?.type + " " + b?.status + b?.mark);
		}
	}
}
