using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using UnityEngine;
using static TestGame;

public class RogueLikeTests
{
	/// <summary> A new game, the church's way to the world map, and the location chosen there (as its location window does),
	/// from a known random state (the map's seed is drawn from it). </summary>
	private static void EnterLocation(int locationId, int randomState = 1)
	{
		TestGame.Reset();
		TestGame.StartToMenu();
		Assert.True(EngineLoop.Click("UI/IntroSelectGamerWindow/container/Gamers/Gamer1"));
		TestGame.Frames(10);
		Assert.True(EngineLoop.Click("UI/MenuWindow/container/NewGame"));
		TestGame.Frames(10);
		Assert.True(Until(() => IsActive(EGlobalStateType.CHURCH)));
		TestGame.Frames(10);
		Assert.True(EngineLoop.Click("UI/ChurchHUDWindow/container/StateButtons/Table"));
		Assert.True(Until(() => EngineLoop.Click("UI/ChurchHUDWindow/container/FuncButtons/ExitToWorldMap")));
		Assert.True(Until(() => IsActive(EGlobalStateType.WORLD_MAP)));
		UnityEngine.Random.InitState(randomState);
		WorldMapLocation location = (WorldMapLocation)WorldMapController.GetLocations().Find(x => x is WorldMapLocation l && l.entity.Id == locationId);
		Assert.True(WorldMapController.SelectLocation(location, 1));
		Assert.Equal(locationId, GamerController.gamer.actsInfo.currentLocationId);
		Assert.True(Until(() => IsActive(EGlobalStateType.ROGUE_LIKE_LOCATION) && RogueLikeController.isStarted));
	}

	[Fact]
	public void ALocationChosenOnTheWorldMapIsPlayedUntilItsResultWindow()
	{
		EnterLocation(1);
		RogueLikeLocationInfo location = RogueLikeController.LocationInfo;
		Assert.True(location.isValid);
		Assert.NotNull(RogueLikeController.PartyInMap);
		RogueLikeTile camp = RogueLikeController.GetBestCampTile();
		Assert.Equal(location.GetPosition(ERogueLikePositionType.START), new Vector2i(camp.x, camp.y));

		Assert.True(EngineLoop.Click("UI/RogueLikeMapHUDWindow/container/FindBestCamp"));
		Assert.True(Until(() => RogueLikeMapEventWindowV2.IsVisible));
		TestGame.Frames(30);
		Assert.True(EngineLoop.Click("UI/RogueLikeMapEventWindowV2/container/Bottom/RogueLikeEventButtonWithText(Clone)"));
		TestGame.Frames(30);
		Assert.False(RogueLikeMapEventWindowV2.IsVisible);
		Assert.Equal(BuiltinSettingsController.GameplayCampTurnsPenalty, camp.info.camp.turnsPenalty);

		RogueLikeTile battle = WalkToEvent(ERogueLikeTileType.BATTLE);
		Assert.True(EngineLoop.Click(EVENT_WINDOW + "Bottom/RogueLikeEventButtonWithText(Clone)"));
		Assert.True(Until(() => IsActive(EGlobalStateType.BATTLE)));
		EngineLoop.ClickGUI("v");
		Assert.True(Until(() => BattleController.Control.isGamerControl));
		EngineLoop.ClickGUI("Kill enemy team");
		Assert.True(Until(() => EngineLoop.Click("UI/BattleResultWindow/container/Continue"), 3000));
		Assert.True(Until(() => IsActive(EGlobalStateType.ROGUE_LIKE_LOCATION) && RogueLikeController.isStarted));
		Assert.Equal(ERogueLikeTileStatus.VISITED, RogueLikeController.GetTile(battle.x, battle.y).status);
		location = RogueLikeController.LocationInfo;

		Assert.True(EngineLoop.Click("UI/RogueLikeMapHUDWindow/container/Flee"));
		TestGame.Frames(10);
		Assert.True(EngineLoop.Click("UI/PopupWindow/container/Yes"));
		Assert.True(Until(() => RogueLikeMapResultWindow.IsVisible));
		Assert.Equal(ERogueLikeResult.FLEE, RogueLikeController.Result.Current);
		Assert.False(location.isValid);
		Assert.Equal(LocationInfo.INVALID, GamerController.gamer.actsInfo.currentLocationId);
	}

	private const string EVENT_WINDOW = "UI/RogueLikeMapEventWindowV2/container/";

	/// <summary> Makes a free tile beside the party an event of the kind (as a random event does) and clicks it: the party walks onto it. </summary>
	private static RogueLikeTile WalkToEvent(ERogueLikeTileType type)
	{
		Vector2i at = RogueLikeController.GetPosition(ERogueLikePositionType.LAST_POSITION);
		RogueLikeTile tile = RogueLikeController.GetNeighbours(at.x, at.y, 1).Find(t => t.status == ERogueLikeTileStatus.AVAILABLE && t.type != ERogueLikeTileType.BOSS);
		Assert.True(RogueLikeController.Swapper.UpdateTile(type, tile, RogueLikeController.LocationInfo));
		Input.mousePosition = Camera.main.WorldToScreenPoint(tile.transform.position); // the user's click on it
		Input.SetKey(KeyCode.Mouse0, true);
		TestGame.Frames(1);
		Input.SetKey(KeyCode.Mouse0, false);
		Assert.True(Until(() => RogueLikeMapEventWindowV2.IsVisible));
		TestGame.Frames(30);
		return tile;
	}

	private static void Press(string button)
	{
		Assert.True(EngineLoop.Click(EVENT_WINDOW + button));
		TestGame.Frames(90);
	}

	[Fact]
	public void TheSameSeedGivesTheSameMap()
	{
		EnterLocation(1, 5);
		int seed = RogueLikeController.Seed;
		List<string> map = RogueLikeController.GetTiles().Cast<RogueLikeTile>().Select(t => t == null ? "-" : t.name + t.actRoomId).ToList();
		EnterLocation(1, 5);
		Assert.Equal(seed, RogueLikeController.Seed);
		Assert.Equal(map, RogueLikeController.GetTiles().Cast<RogueLikeTile>().Select(t => t == null ? "-" : t.name + t.actRoomId).ToList());
	}

	[Fact]
	public void MapEventsApplyTheirRules()
	{
		EnterLocation(1);
		InventoryInfo inventory = GamerController.gamer.inventoryInfo;
		CharacterInfo hero = GamerController.gamer.partyInfo.party[1];
		int turns = RogueLikeController.LocationInfo.turnsCount;

		RogueLikeTile trap = WalkToEvent(ERogueLikeTileType.TRAP);
		Assert.Equal(new Vector2i(trap.x, trap.y), RogueLikeController.GetPosition(ERogueLikePositionType.LOGICAL_POSITION));
		int health = hero.curHealth;
		Press("Bottom/RogueLikeEventButtonWithText(Clone)");
		Assert.True(hero.curHealth < health);
		health = hero.curHealth;
		Assert.Equal(ERogueLikeTileStatus.VISITED, trap.status);
		Assert.Equal(turns + 1, RogueLikeController.LocationInfo.turnsCount);

		int sinmeter = RogueLikeController.LocationInfo.sinmeter;
		WalkToEvent(ERogueLikeTileType.FOUNTAIN);
		Press("Bottom/RogueLikeEventButtonWithText(Clone)");
		Assert.True(hero.curHealth > health);
		Assert.Equal(sinmeter + 5, RogueLikeController.LocationInfo.sinmeter);

		RogueLikeTile chest = WalkToEvent(ERogueLikeTileType.CHEST);
		List<ItemInfo> loot = new List<ItemInfo>(chest.info.chest.items);
		UnityEngine.Random.InitState(1);
		Press("Bottom/RogueLikeEventButtonWithText(Clone)");
		Press("Bottom/RogueLikeEventButtonWithText(Clone)");
		foreach (ItemInfo item in loot)
		{
			Assert.True(inventory.QueryFindRequiredInventoryItem(item.itemId, item.amount, EInventoryLocation.CARGO).isReady);
		}

		RogueLikeTile shop = WalkToEvent(ERogueLikeTileType.SHOP);
		ShopItemInfo ware = shop.info.shop.items[0];
		uint souls = inventory.QueryFindRequiredInventoryItem(BuiltinSettingsController.GameplayCurrencySoulItemId, 1, EInventoryLocation.BACKPACK, EInventoryLocation.CARGO).totalAmount;
		Press("Right/RogueLikeEventBuyItemButton(Clone)");
		Assert.DoesNotContain(ware, shop.info.shop.items);
		Assert.Equal(souls - ware.price, inventory.QueryFindRequiredInventoryItem(BuiltinSettingsController.GameplayCurrencySoulItemId, 1, EInventoryLocation.BACKPACK, EInventoryLocation.CARGO).totalAmount);
	}

	[Fact]
	public void VoronoiGivesEachCellTheRoomOfTheRegionHoldingIt()
	{
		List<LocationRoomEntity> rooms = new List<LocationRoomEntity> { new LocationRoomEntity(), new LocationRoomEntity(), new LocationRoomEntity() };
		UnityEngine.Random.InitState(3);
		List<Vector2> sites = Enumerable.Range(0, 4).Select(_ => new Vector2(UnityEngine.Random.Range(0f, 12f), UnityEngine.Random.Range(0f, 10f))).ToList();
		UnityEngine.Random.InitState(3);
		RogueLikeVoronoi voronoi = new RogueLikeVoronoi(12, 10, 4, rooms);
		for (int x = 0; x < 12; x++)
		{
			for (int y = 0; y < 10; y++)
			{
				LocationRoomEntity room = voronoi.GetRoomEntity(x, y);
				Assert.NotNull(room);
				List<float> distances = sites.Select(site => Vector2.Distance(site, new Vector2(x, y))).ToList();
				int nearest = distances.IndexOf(distances.Min());
				if (distances.Where((d, i) => i != nearest).All(d => d - distances[nearest] > 0.01f))
				{
					Assert.Same(rooms[(nearest + 1) % rooms.Count], room); // the regions take the rooms in turn from the second
				}
			}
		}
	}

	[Fact]
	public void MapPathsAvoidBlockedTilesAndTheMapIsSavedWithTheGamer()
	{
		EnterLocation(1);
		new RogueLikeOpenActMapCheat().Run(null);
		RogueLikeLocationInfo location = RogueLikeController.LocationInfo;
		Vector2i start = location.GetPosition(ERogueLikePositionType.LAST_POSITION);
		RogueLikeTile boss = RogueLikeController.GetRegisteredTiles(ERogueLikeTileType.BOSS)[0];
		List<RogueLikeTile> path = RogueLikeController.Pathfinding.GetPath(start, boss);
		Assert.Same(boss, path.Last());
		Assert.DoesNotContain(path, t => t.status == ERogueLikeTileStatus.RESTRICTED);
		RogueLikeTile blocked = path[0];
		blocked.AddMark(ERogueLikeTileMark.BLOCKED);
		RogueLikeController.Pathfinding.ResetCache();
		List<RogueLikeTile> detour = RogueLikeController.Pathfinding.GetPath(start, boss);
		Assert.Same(boss, detour.Last());
		Assert.DoesNotContain(blocked, detour);
		Assert.Empty(RogueLikeController.Pathfinding.GetPath(start, blocked));

		Assert.True(location.turnsCount > 0);
		GamerController.gamer.Save(ELoadInfoMask.LOCATION, location.id);
		Assert.True(GamerController.FlushToFile());
		Gamer loaded = new Gamer(GamerController.gamer.id);
		Assert.True(loaded.Load());
		RogueLikeLocationInfo copy = loaded.GetLocationById(location);
		Assert.Equal(location.seed, copy.seed);
		Assert.Equal(location.turnsCount, copy.turnsCount);
		Assert.Equal(start, copy.GetPosition(ERogueLikePositionType.LAST_POSITION));
		for (int x = 0; x < location.width; x++)
		{
			for (int y = 0; y < location.height; y++)
			{
				Assert.Equal(location[x, y]?.type, copy[x, y]?.type);
				Assert.Equal(location[x, y]?.status, copy[x, y]?.status);
				Assert.Equal(location[x, y]?.mark, copy[x, y]?.mark);
			}
		}
	}
}
