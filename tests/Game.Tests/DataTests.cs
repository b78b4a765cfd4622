/*
 * Checks the game's data dictionaries. The shipped data must load, and its lookups by id, by base
 * id and level, and by parameter must agree. A binary save followed by a binary load must give
 * back every field, judged by comparing the JSON of the lists before and after.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void ShippedDictionariesLoadAndAreLookedUpAsTheGameDoes()
	{
		TestGame.Reset();
		GameDictionaries.LoadDictionaries();
		GameDictionaries.BuildDictionaries();

		// The entity id is the base id times 1000000 plus the level, so base 1 at level 2 gives
		// 1000002.
		CharacterEntity knight = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(1, 2);
		Assert.Equal(1 * 1000000 + 2, knight.Id);
		// The test expects 94 HP at level 2, and the lookup by base id, level and parameter must
		// return the same value.
		Assert.Equal(70 + 2 * 12, knight.ParamHP);
		Assert.Equal(knight.ParamHP, GameDictionaries.GetCharacterParamByCharacterEntityId(1, 2, ECharacterParam.HP));
		Assert.True(GameDictionaries.GetCharacterEntityMaxLevel(1) >= 2);

		Assert.NotEmpty(GameDictionaries.GetEntityById<int, AbilityEntity>(1).Elements);

		LocationEntity location = GameDictionaries.GetEntityById<int, LocationEntity>(1);
		Assert.NotEmpty(location.RoomIds);
		foreach (int roomId in location.RoomIds)
		{
			Assert.NotEmpty(GameDictionaries.GetEntityById<int, LocationRoomEntity>(roomId).PrefabNames);
		}
	}

	[Fact]
	public void DictionariesSavedInTheirBinaryFormReadBackEveryField()
	{
		TestGame.Reset();
		List<AbilityEntity> abilities = GameDictionaries.LoadEntities<int, AbilityEntity>(); // one is a super ability
		abilities[0].Elements[0].summonCharacter_toOwnerTeamEmptyPlaceholder = true;
		abilities[0].Elements[0].poawa_animationEvents = abilities[0].Elements[0].showVFXwaitAsync_animationEvents = new[] { new AnimationEventElement { waitTime01 = 0.5F } };
		List<LocationEntity> locations = GameDictionaries.LoadEntities<int, LocationEntity>(); // with their global buffs' icon and text
		List<LocationQuestEntity> quests = GameDictionaries.LoadEntities<int, LocationQuestEntity>();
		quests[0].Elements[0].questItems_from = ERogueLikeTileType.CHEST;
		// The JSON of the lists as they stand now is the reference that the binary save and load
		// must reproduce exactly.
		string shipped = abilities.ToJson() + locations.ToJson() + quests.ToJson();

		// Points dataPath, the folder holding Resources/, at a new folder named by a GUID before
		// saving, so each run saves into its own folder rather than the shipped one.
		Application.dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		GameDictionaries.SaveEntities<int, AbilityEntity>(abilities, EDictionaryLoadingType.BINARY);
		GameDictionaries.SaveEntities<int, LocationEntity>(locations, EDictionaryLoadingType.BINARY);
		GameDictionaries.SaveEntities<int, LocationQuestEntity>(quests, EDictionaryLoadingType.BINARY);
		Assert.Equal(shipped, GameDictionaries.LoadEntities<int, AbilityEntity>(EDictionaryLoadingType.BINARY).ToJson()
			+ GameDictionaries.LoadEntities<int, LocationEntity>(EDictionaryLoadingType.BINARY).ToJson()
			+ GameDictionaries.LoadEntities<int, LocationQuestEntity>(EDictionaryLoadingType.BINARY).ToJson());
	}
}
