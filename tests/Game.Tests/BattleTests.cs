/*
 * Plays battles through the simulated engine loop: each test resets the game, seeds Random with 5,
 * selects the first gamer and starts a custom battle, either through MenuCustomBattleCheat or
 * through the cheats panel's buttons. Tests then change character params, subscribe to static
 * events such as Character.onDamaged and BattleController.onCompleted, and step frames with Until.
 * They unsubscribe before asserting, because a static event keeps its handlers after the test
 * ends.
 */
using System;
using System.Collections.Generic;
using Xunit;
using UnityEngine;
using static TestGame;

public class BattleTests
{
	/// <summary>
	/// Reset runs first and the seed is set right after it, before any menu code runs, so the
	/// random draws behind each asserted outcome are the same on every run. The showcase flag is
	/// stored under the PlayerPrefs key as 1 or 0 before the menu starts.
	/// </summary>
	private static void StartMenu(bool showcase)
	{
		Reset();
		UnityEngine.Random.InitState(5);
		PlayerPrefs.SetInt("SNSLYRS_SHOWCASE_MODE_ENABLED", showcase ? 1 : 0);
		StartToMenu();
		Assert.True(EngineLoop.Click("UI/IntroSelectGamerWindow/container/Gamers/Gamer1"));
		Frames(10);
	}

	/// <summary>
	/// Runs the custom-battle cheat directly with a null argument, then waits until
	/// BattleController reports isReady before callers look up members.
	/// </summary>
	private static void StartBattle()
	{
		StartMenu(false);
		new MenuCustomBattleCheat().Run(null);
		Assert.True(Until(() => BattleController.isReady));
	}

	/// <summary>
	/// List.Find gives null when no member has that baseId; here 1 to 3 are on the left team and
	/// 101 to 103 on the right.
	/// </summary>
	private static Character Member(ETeamType team, int baseId)
	{
		return BattleController.Team.GetTeamByType(team).members.Find(c => c.baseId == baseId);
	}

	[Fact]
	public void CustomBattleCheatRunsABattleToItsResultAndRewards()
	{
		StartMenu(true);
		EngineLoop.ClickGUI("v");
		Frames(5);
		EngineLoop.ClickGUI("Custom battle");
		Assert.True(Until(() => BattleController.isStarted));
		var results = new List<EBattleResultType>();
		BattleController.onCompleted += results.Add;
		var deaths = 0;
		// Counts each damage event that leaves its target dead, so deaths > 0 shows that at least
		// one character fell.
		Action<Character, ChangeHealthInfo> onDamaged = (c, info) => deaths += c.isDead ? 1 : 0;
		Character.onDamaged += onDamaged;

		// This limit is far higher than the default because the whole fight must reach its end
		// with no input from the test.
		Assert.True(Until(() => BattleController.isCompleted, 20000));
		BattleController.onCompleted -= results.Add;
		Character.onDamaged -= onDamaged;
		Assert.True(deaths > 0);
		Assert.True(BattleController.Counters.GetCounter(EBattleCounterType.TOTAL_DAMAGE) > 0);
		Assert.Equal(new[] { EBattleResultType.VICTORY }, results); // for this seed

		Assert.True(Until(() => BattleResultWindow.IsVisible));
		List<ItemInfo> rewards = BattleController.Rewards.GetRewards();
		Assert.NotEmpty(rewards);
		Assert.True(rewards.TrueForAll(r => GamerController.gamer.inventoryInfo.ContainsItem(r.itemId, EInventoryLocation.BACKPACK, EInventoryLocation.CARGO)));
		Assert.True(EngineLoop.Click("UI/BattleResultWindow/container/Continue"));
		Assert.True(Until(() => IsActive(EGlobalStateType.MENU)));
	}

	[Fact]
	public void DamageFollowsWeaknessStrengthArmorCriticalBlockAndEvasion()
	{
		StartBattle();
		Character wolf = Member(ETeamType.TEAM_RIGHT, 101), knight = Member(ETeamType.TEAM_LEFT, 1);
		// Zeroing these four params first leaves plain damage for the first three hits, so each
		// later step adds one factor: armor, then critical, then block, then evasion.
		foreach (ECharacterParam p in new[] { ECharacterParam.EVASION, ECharacterParam.ARMOR, ECharacterParam.BLOCK_CHANCE, ECharacterParam.CRITICAL_CHANCE })
		{
			knight.GetParam(p).ChangeBaseValue(0);
			wolf.GetParam(p).ChangeBaseValue(0);
		}
		// With no factors set, 10 BLOOD damage stays 10, POISON doubles to 20 and sets WEAKNESS,
		// and PHYSICAL halves to 5 against this knight.
		Assert.Equal(10, DamageHelper.Damage(wolf, knight, 10, ECharacterWeakness.BLOOD, true).damage);
		DamageInfo weak = DamageHelper.Damage(wolf, knight, 10, ECharacterWeakness.POISON, true);
		Assert.Equal(20, weak.damage);
		Assert.True(weak.damageFactorMask.Has(EDamageFactor.WEAKNESS));
		Assert.Equal(5, DamageHelper.Damage(wolf, knight, 10, ECharacterWeakness.PHYSICAL, true).damage);

		// With armor 20, a 10-point hit lets 8 through and 2 is resisted.
		knight.GetParam(ECharacterParam.ARMOR).ChangeBaseValue(20);
		DamageInfo armored = DamageHelper.Damage(wolf, knight, 10, ECharacterWeakness.BLOOD, true);
		Assert.Equal(8, armored.damage);
		Assert.Equal(2, armored.resist);

		wolf.GetParam(ECharacterParam.CRITICAL_CHANCE).ChangeBaseValue(100);
		Assert.Equal(16, DamageHelper.Damage(wolf, knight, 10, ECharacterWeakness.BLOOD, true).damage);
		// A 100% block chance at 50% block brings the critical 16 down to 8, and the mask holds
		// both BLOCK and CRITICAL.
		knight.GetParam(ECharacterParam.BLOCK_CHANCE).ChangeBaseValue(100);
		knight.GetParam(ECharacterParam.BLOCK_PERCENT).ChangeBaseValue(50);
		DamageInfo blocked = DamageHelper.Damage(wolf, knight, 10, ECharacterWeakness.BLOOD, true);
		Assert.Equal(8, blocked.damage);
		Assert.True(blocked.damageFactorMask.Has(EDamageFactor.BLOCK | EDamageFactor.CRITICAL));

		// Full evasion overrides every other factor: the mask is EVADE alone and the damage is 0.
		knight.GetParam(ECharacterParam.EVASION).ChangeBaseValue(100);
		DamageInfo evaded = DamageHelper.Damage(wolf, knight, 10, ECharacterWeakness.BLOOD, true);
		Assert.Equal(EDamageFactor.EVADE, evaded.damageFactorMask);
		Assert.Equal(0, evaded.damage);
	}

	[Fact]
	public void TurnsGoFastestFirstAndAFleeEndsTheBattleWhenTheRoundEnds()
	{
		StartBattle();
		// Speeds 50, 40, 30 and 20 follow this array's order, so the expected turn order is the
		// array itself, with 103 acting before 102.
		var order = new[] { Member(ETeamType.TEAM_LEFT, 1), Member(ETeamType.TEAM_RIGHT, 101), Member(ETeamType.TEAM_RIGHT, 103), Member(ETeamType.TEAM_RIGHT, 102) };
		for (int i = 0; i < order.Length; i++)
		{
			order[i].GetParam(ECharacterParam.SPEED).ChangeBaseValue(50 - i * 10);
		}
		var turns = new List<Character>();
		var results = new List<EBattleResultType>();
		Action<Character> onSelected = turns.Add;
		Character.onSelected += onSelected;
		BattleController.onCompleted += results.Add;

		Assert.True(Until(() => BattleController.Control.isGamerControl));
		// Flee is chosen on the first gamer turn, yet turns must still hold all four characters,
		// so the others act before the FLEE result arrives.
		Assert.True(EngineLoop.Click("UI/BattleHUDWindow/container/Flee"));
		Frames(5);
		Assert.True(EngineLoop.Click("UI/PopupWindow/container/Yes"));
		Assert.True(Until(() => IsActive(EGlobalStateType.MENU), 2000));
		Character.onSelected -= onSelected;
		BattleController.onCompleted -= results.Add;
		Assert.Equal(order, turns);
		Assert.Equal(new[] { EBattleResultType.FLEE }, results);
	}

	[Fact]
	public void PoisonTicksOnEachTurnOfItsTargetUntilItsBuffEnds()
	{
		StartBattle();
		Character knight = Member(ETeamType.TEAM_LEFT, 1), spider = Member(ETeamType.TEAM_RIGHT, 103);
		// Full evasion on the whole left team keeps other hits off the knight, so at the end only
		// poison has lowered his health.
		BattleController.Team.GetTeamByType(ETeamType.TEAM_LEFT).members.ForEach(c => c.GetParam(ECharacterParam.EVASION).ChangeBaseValue(100));
		knight.GetParam(ECharacterParam.SPEED).ChangeBaseValue(50);
		spider.GetParam(ECharacterParam.SPEED).ChangeBaseValue(1);
		ActionElement venom = GameDictionaries.GetEntityById<int, AbilityEntity>(103).Elements[1];
		var placeholders = new List<ECharacterPlaceholderType> { knight.placeholder.placeholderType };
		// Runs the venom element from the spider at the knight as a coroutine, before the battle
		// has started.
		RuntimeController.Coroutine(ActionScheme.Create(spider, "venom", venom).Run(new ActionTaskTarget(spider), new ActionTaskTarget(knight), placeholders));
		Assert.True(Until(() => BattleController.isStarted));
		spider.SetHealth(0); // it would bite again
		var ticks = new List<uint>();
		Action<Character, ChangeHealthInfo> onDamaged = (c, info) => { if (c == knight && info.damageFactor.Has(EDamageFactor.POISON)) ticks.Add(BattleController.Team.round.index); };
		Character.onDamaged += onDamaged;

		// Clicks EndActions on every frame to pass the gamer's turns until round 5 begins; ticks
		// in rounds 1 to 3 alone mean the buff lasts three turns.
		Assert.True(Until(() => { EngineLoop.Click("UI/BattleHUDWindow/container/EndActions"); return BattleController.Team.round != null && BattleController.Team.round.index == 5; }, 3000));
		Character.onDamaged -= onDamaged;
		Assert.Equal(new uint[] { 1, 2, 3 }, ticks);
		Assert.Equal(knight.maxHealth - 3 * venom.buff_buffs[0].passiveEffects[0].continuousDamage_damagePerTurn, knight.curHealth);
	}

	[Fact]
	public void TheHUDsAbilityOrPotionGoesToTheCharacterClicked()
	{
		StartBattle();
		Character knight = Member(ETeamType.TEAM_LEFT, 1), ranger = Member(ETeamType.TEAM_LEFT, 2);
		knight.GetParam(ECharacterParam.SPEED).ChangeBaseValue(50);
		// Speed 50 puts the knight first, and the wait also requires that none of his actions is
		// still running.
		Assert.True(Until(() => BattleController.Control.isGamerControl && !knight.isActionRunning));
		knight.SetHealth(10);
		Item potion = knight.team.items.Find(item => item.id == 11);
		const string HUD = "UI/BattleHUDWindow/container/Bottom/";

		Assert.True(EngineLoop.Click(HUD + "Buttons/ActiveAbility(Clone)#1")); // aimed at an ally: refused
		Mouse("Ranger");
		Frames(30);
		Assert.Equal(ranger.maxHealth, ranger.curHealth);
		Assert.True(EngineLoop.Click(HUD + "SwitchItems"));
		Assert.True(EngineLoop.Click(HUD + "Buttons/InventoryItem(Clone)#2"));
		Mouse("Knight");
		Assert.True(Until(() => BattleController.Team.current.selected != knight));
		// The potion raises the knight from 10 to 40 health and leaves 2 in its stack, and
		// ITEMS_USED counts it once.
		Assert.Equal(40, knight.curHealth);
		Assert.Equal(2u, potion.amount);
		Assert.Equal(1, BattleController.Counters.GetCounter(EBattleCounterType.ITEMS_USED));
	}

	[Fact]
	public void TheAIAttacksOnlyLivingMembersOfTheOtherTeam()
	{
		StartBattle();
		Character knight = Member(ETeamType.TEAM_LEFT, 1);
		Assert.True(Until(() => BattleController.isStarted));
		Member(ETeamType.TEAM_LEFT, 2).SetHealth(0);
		Member(ETeamType.TEAM_LEFT, 3).SetHealth(0);
		// The handler is added only after the two kills, so those health changes can't end up in
		// targets; every later hit must land on the knight.
		var targets = new List<Character>();
		Action<Character, ChangeHealthInfo> onDamaged = (c, info) => targets.Add(c);
		Character.onDamaged += onDamaged;

		Assert.True(Until(() => { EngineLoop.Click("UI/BattleHUDWindow/container/EndActions"); return BattleController.Team.round != null && BattleController.Team.round.index == 2; }, 3000));
		Character.onDamaged -= onDamaged;
		Assert.NotEmpty(targets);
		Assert.All(targets, target => Assert.Same(knight, target));
	}
}
