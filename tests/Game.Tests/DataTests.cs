/*
 * Loads and builds the shipped game dictionaries, then looks up a level-based character, an
 * ability and a location with its rooms through the same calls the game uses.
 */
using Xunit;

public class DataTests
{
	[Fact]
	public void ShippedDictionariesLoadAndAreLookedUpAsTheGameDoes()
	{
		TestGame.Reset();
		GameDictionaries.LoadDictionaries();
		GameDictionaries.BuildDictionaries();

		// An entity id is the base id times a million plus the level, so base 1 at level 2 gives
		// 1000002. Its HP is 70 + 2 * 12 = 94.
		CharacterEntity knight = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(1, 2);
		Assert.Equal(1 * 1000000 + 2, knight.Id);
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
}
