using Xunit;

public class GamerTests
{
	[Fact]
	public void GamerIsCreatedSavedAndLoadedBackWithItsPartyInventoryAndStats()
	{
		TestGame.Reset();
		TestGame.StartToMenu();
		Assert.True(GamerController.Select(1));
		Gamer gamer = GamerController.gamer;
		Assert.Equal(2, gamer.id);
		Assert.True(gamer.gamerInfo.isCreated);

		int heroId = gamer.partyInfo.party[0].baseId;
		Assert.True(gamer.partyInfo.MoveCharacter(0, EPartyLocation.RESERVED));
		uint herbs = gamer.inventoryInfo.ContainsItem(4, EInventoryLocation.BACKPACK) ? gamer.inventoryInfo.GetItemById(4, EInventoryLocation.BACKPACK).amount : 0;
		Assert.True(gamer.inventoryInfo.AddItem(4, 2, EInventoryLocation.BACKPACK));
		gamer.statsInfo.GLOBAL_QUEST_ACCEPTED.Increment();
		gamer.Save(ELoadInfoMask.PARTY | ELoadInfoMask.INVENTORY | ELoadInfoMask.STATS);
		Assert.True(GamerController.FlushToFile());

		GamerController.Load();
		Gamer loaded = GamerController.GetGamer(1);
		Assert.NotSame(gamer, loaded);
		Assert.True(loaded.gamerInfo.isCreated);
		Assert.False(GamerController.GetGamer(0).gamerInfo.isCreated);
		Assert.Null(loaded.partyInfo.party[0]);
		Assert.True(loaded.partyInfo.ContainsCharacterByBaseId(heroId, EPartyLocation.RESERVED));
		Assert.Equal(herbs + 2, loaded.inventoryInfo.GetItemById(4, EInventoryLocation.BACKPACK).amount);
		Assert.Equal(1, loaded.statsInfo.GLOBAL_QUEST_ACCEPTED.value);
	}
}
