/*
 * Checks that a gamer's progress survives quitting. It starts a new game in slot Gamer2 and exits
 * from the church's pause window. It then restarts over the same save folder, continues, and
 * compares the party and backpack with what was there before.
 */
using UnityEngine;
using Xunit;

public class GamerTests
{
	[Fact]
	public void ExitFromTheChurchsPauseWindowKeepsTheGamerWhomTheNextStartContinuesInTheChurch()
	{
		TestGame.Reset();
		TestGame.StartToMenu();
		Assert.True(EngineLoop.Click("UI/IntroSelectGamerWindow/container/Gamers/Gamer2"));
		TestGame.Frames(5);
		Gamer gamer = GamerController.gamer;
		EngineLoop.Click("UI/MenuWindow/container/NewGame");
		Assert.True(TestGame.Until(() => EngineLoop.Click("UI/ChurchHUDWindow/container/Pause"), 900));
		Assert.True(EngineLoop.Click("UI/PauseWindow/container/Exit"));
		Assert.True(Application.isQuitting);

		// Passing the first run's save folder makes this start read what that run saved. The
		// loaded gamer is a new object, so the test compares values, not references.
		TestGame.Reset(Application.persistentDataPath);
		TestGame.StartToMenu();
		Assert.True(EngineLoop.Click("UI/IntroSelectGamerWindow/container/Gamers/Gamer2"));
		TestGame.Frames(5);
		Assert.True(EngineLoop.Click("UI/MenuWindow/container/Continue"));
		Assert.True(TestGame.Until(() => TestGame.IsActive(EGlobalStateType.CHURCH)));
		Gamer loaded = GamerController.gamer;
		Assert.Equal(2, loaded.id);
		Assert.NotSame(gamer, loaded);
		Assert.False(GamerController.GetGamer(0).gamerInfo.isCreated);
		Assert.Equal(gamer.partyInfo.party[0].baseId, loaded.partyInfo.party[0].baseId);
		Assert.Equal(gamer.inventoryInfo.backpack[0].amount, loaded.inventoryInfo.backpack[0].amount);
	}
}
