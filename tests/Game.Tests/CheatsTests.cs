/*
 * Presses the development cheats after reaching the menu with the first gamer and Random seeded,
 * then checks the gamer data, battle state and world map that each cheat changes.
 */
using System;
using System.Collections.Generic;
using Xunit;
using UnityEngine;
using static TestGame;

/// <summary> The development builds' cheats, pressed on the cheats panel as a user does. </summary>
public class CheatsTests
{
	/// <summary> Presses the cheat's button, drawn and enabled on the next frame (else the press is dropped). </summary>
	private static void Cheat(string label, int frames = 5)
	{
		EngineLoop.ClickGUI(label);
		TestGame.Frames(frames);
	}

	/// <summary> The menu with a gamer selected and the cheats panel unfolded. </summary>
	private static void StartMenu()
	{
		TestGame.Reset();
		UnityEngine.Random.InitState(5);
		TestGame.StartToMenu();
		Assert.True(EngineLoop.Click("UI/IntroSelectGamerWindow/container/Gamers/Gamer1"));
		TestGame.Frames(10);
		Cheat("v");
	}

	[Fact]
	public void GlobalCheatsFillTheBestiaryAndAddAHero()
	{
		StartMenu();
		Gamer gamer = GamerController.gamer;
		Cheat("Fill bestiary");
		foreach (CharacterEntity entity in GameDictionaries.GetCharacterEntitiesByLevel(1))
		{
			Assert.True(gamer.bestiaryInfo.GetCharacterInfo(entity.BaseId).kills > 0);
			Assert.All(Constants.Characters.WEAKNESS_ARRAY, w => Assert.True(gamer.bestiaryInfo.IsKnownWeakness(entity.BaseId, w)));
		}

		CharacterInfo priestess = gamer.partyInfo.party[2];
		gamer.partyInfo.party[2] = null; // every shipped hero starts in the party: one leaves it
		Cheat("Add character");
		// Assert.Single also checks that the cheat put exactly one hero in the reserve: the one
		// just taken out of slot 2.
		Assert.Equal(priestess.baseId, Assert.Single(gamer.partyInfo.reserved).baseId);
	}

	[Fact]
	public void BattleCheatsChangeRageAndHealthAndAKilledTeamEndsTheBattle()
	{
		StartMenu();
		Cheat("Custom battle");
		Assert.True(Until(() => BattleController.Control.isGamerControl));
		Character selected = BattleController.Team.current.selected;
		int rage = selected.curRage, health = selected.curHealth;
		Cheat("Rage +5");
		// Rage is capped at maxRage, so the expected value is the smaller of the two.
		Assert.Equal(Mathf.Min(rage + 5, selected.maxRage), selected.curRage);
		Cheat("Health -5");
		Assert.Equal(health - 5, selected.curHealth);
		Cheat("Damage enemy team to 1 hp");
		// Every enemy is left at exactly 1 health, not killed.
		Assert.All(BattleController.Team.GetTeamByType(ETeamType.ENEMY).members, c => Assert.Equal(1, c.curHealth));

		Cheat("Suicide");
		Assert.True(selected.isDead);
		// Suicide kills the selected character, and control must then pass to another one before
		// the next cheat.
		Assert.True(Until(() => BattleController.Control.isGamerControl && BattleController.Team.current.selected != selected));
		var results = new List<EBattleResultType>();
		// Subscribed only around the kill cheat, whose five frames must be enough for the battle
		// to report VICTORY exactly once.
		BattleController.onCompleted += results.Add;
		Cheat("Kill enemy team");
		BattleController.onCompleted -= results.Add;
		Assert.Equal(new[] { EBattleResultType.VICTORY }, results);
	}

	[Fact]
	public void OpenLocationsLetsTheWorldMapEnterTheNextLevelAndAddEventPutsACampOnTheMap()
	{
		StartMenu();
		Assert.True(EngineLoop.Click("UI/MenuWindow/container/NewGame"));
		Assert.True(Until(() => IsActive(EGlobalStateType.CHURCH)));
		Assert.True(EngineLoop.Click("UI/ChurchHUDWindow/container/StateButtons/Table"));
		Assert.True(Until(() => EngineLoop.Click("UI/ChurchHUDWindow/container/FuncButtons/ExitToWorldMap")));
		Assert.True(Until(() => IsActive(EGlobalStateType.WORLD_MAP)));
		// Location 2 of act 1 starts closed; the cheat opens it without completing it, and
		// entering it from the world map then gives level 2.
		Assert.False(GamerController.gamer.actsInfo.IsLocationOpened(1, 2));
		Cheat("Open locations");
		Assert.True(GamerController.gamer.actsInfo.IsLocationOpened(1, 2) && !GamerController.gamer.actsInfo.IsLocationCompleted(1, 2));
		Assert.True(EngineLoop.Click("UI/WorldMapHUDWindow/LocationItem(Clone)"));
		Assert.True(Until(() => EngineLoop.Click("UI/WorldMapLocationWindow/container/Difficulties/Sinlord")));
		Assert.True(Until(() => IsActive(EGlobalStateType.ROGUE_LIKE_LOCATION) && RogueLikeController.isStarted));
		Assert.Equal(2, RogueLikeController.LocationInfo.level);

		// Add event must register exactly one more CAMP tile on the rogue-like map.
		int camps = RogueLikeController.GetRegisteredTiles(ERogueLikeTileType.CAMP).Count;
		Cheat("Add event");
		Assert.Equal(camps + 1, RogueLikeController.GetRegisteredTiles(ERogueLikeTileType.CAMP).Count);
	}
}
