/*
 * Holds game-wide tuning values as public static fields that start with compiled-in defaults and
 * are overwritten by Load from the BuiltinSettingsEntity records held in GameDictionaries. Load
 * walks the records once and matches each record's string Id exactly. It hands the record to a
 * typed Extract helper that writes through a ref straight into the matching field. Every helper
 * first calls CheckExtract, which throws when the record's declared value type differs from the
 * one the helper reads. That exception leaves Load, so fields handled before the bad record are
 * updated and later ones keep whatever they held. Until Load runs, and for any Id missing from the
 * data, the initializer values stand.
 */
using System;

using System.Collections.Generic;
using UnityEngine;

public static class BuiltinSettingsController {
	static readonly Log4Unity logger = Log4Unity.GetLogger(typeof(BuiltinSettingsController));

	/// <summary>
	/// Each field here is changed only by the switch in Load. Adding a setting needs a field, a
	/// case with its dotted Id, and the Extract helper that matches the type tag the data declares
	/// for that Id.
	/// </summary>
	public static int GameplayCurrencySoulItemId = 4;
	public static int GameplayTrapDisarmSuiteItemId = 3;
	/// <summary>
	/// Required amounts are uint and can be set only by a record tagged UINT; a record with the
	/// same Id tagged INT makes CheckExtract throw.
	/// </summary>
	public static uint GameplayTrapDisarmSuiteAmountRequired = 1;
	public static int GameplayChestKeyItemId = 2;
	public static uint GameplayChestKeyAmountRequired = 1;
	public static int GameplayBattleIgnoreBlockedRadius = 3;
	public static int GameplayCampTurnsPenalty = 30;
	public static uint GameplayShopTier1ItemAmount = 2;
	public static uint GameplayShopTier2ItemAmount = 2;
	/// <summary>
	/// Float settings are copied from the record as they are; Load checks only the type tag and
	/// never clamps or range-checks any value it reads.
	/// </summary>
	public static float GameplayPassiveEffectBlindnessEvasionValue = 50f;
	public static float GameplayPassiveEffectTacticImproveForwardPositionArmorValue = 20f;
	public static int GameplayPassiveEffectPoisonActionSchemeId = 13;
	public static int GameplayPassiveEffectFlameActionSchemeId = 0;
	public static float GameplayStrengthsDefaultDamageMult = 0.5f;
	public static float GameplayWeaknessDefaultDamageMult = 2.0f;
	public static int GameplayCinematicIntroCinematicId = 1;
	/// <summary>
	/// Starts as an empty array rather than null, so a reader that runs before Load, or when no
	/// Gamer.Inventory.DefaultItems record exists, sees zero items.
	/// </summary>
	public static ItemElement[] GamerInventoryDefaultItems = new ItemElement[0];
	/// <summary>
	/// The demo and release party lists are loaded independently from their own Ids; nothing in
	/// this class picks between them.
	/// </summary>
	public static int[] GamerPartyDefaultCharacterIdsDemo = new int[] { 1, 2, 3, 4, 5 };
	public static int[] GamerPartyDefaultCharacterIdsRelease = new int[] { 1, 2, 3 };
	public static int[] GamerActsDefaultNPCs = new int[] { 1 };
	/// <summary>
	/// Summon and regroup default to the same action scheme id as poison. Each is loaded from its
	/// own record, so the data can make them differ.
	/// </summary>
	public static int BattleAbilitySummonCharacterActionSchemeId = 13;
	public static int BattleAbilityRegroupCharacterActionSchemeId = 13;
	public static int RogueLikeHealVfxId = 30;
	public static int RogueLikePoisonVfxId = 31;
	public static int RogueLikeFlameVfxId = 0;
	public static int RogueLikeEventCampUseActionSchemeId = 11;
	public static int RogueLikeEventChestMimicCharacterId = 33;
	/// <summary>
	/// Read with the plain INT helper, so any int is accepted, including values below 0 or above
	/// 100.
	/// </summary>
	public static int RogueLikeEventChestMimicChance100 = 25;
	public static int RogueLikeEventTeleportBeforeActivationVfxId = 50;
	/// <summary>
	/// The Delay01 values, like the other floats, are stored as given; a value outside 0 to 1 is
	/// not rejected here.
	/// </summary>
	public static float RogueLikeEventTeleportBeforeActivationDelay01 = 0.5f;
	public static int RogueLikeEventTeleportBeforeActivationSoundId = 0;
	public static int RogueLikeEventTeleportAfterActivationVfxId = 51;
	public static float RogueLikeEventTeleportAfterActivationDelay01 = 0.5f;
	public static int RogueLikeEventTeleportAfterActivationSoundId = 0;
	public static int RogueLikeEventCampBeforeActivationVfxId = 52;
	public static float RogueLikeEventCampBeforeActivationDelay01 = 0.5f;
	public static int RogueLikeEventCampBeforeActivationSoundId = 0;
	public static int RogueLikeEventCampAfterActivationVfxId = 52;
	public static float RogueLikeEventCampAfterActivationDelay01 = 0.5f;
	public static int RogueLikeEventCampAfterActivationSoundId = 0;
	public static float RogueLikeTileGreyscaleMultiplier = 0.6f;
	public static int RogueLikeSoundTileDeniedId = 0;
	public static int RogueLikeSoundSinmeterIncreaseSoundId = 48;
	public static int RogueLikeSoundSinmeterDecreaseSoundId = 49;
	public static int UIDefaultSoundButtonClickId = 1;
	public static int UIDefaultSoundWindowOpenId = 2;
	public static int UIDefaultSoundWindowCloseId = 3;
	public static int UIActionCraftDoneSoundId = 52;
	public static int UIActionCraftRecipeUsedSoundId = 36;
	public static int UIActionUpgradeSoundId = 50;
	public static int UIActionBuySoundId = 51;
	/// <summary>
	/// The tutorial id defaults are negative and distinct from one another; a TUTORIAL_ID record
	/// replaces each with whatever int it carries.
	/// </summary>
	public static int UIManagementWindowPartyTutorialId = -1;
	public static int UIManagementWindowInventoryTutorialId = -2;
	public static int UIManagementWindowAbilitiesTutorialId = -3;
	public static int UIManagementWindowCraftTutorialId = -4;
	public static int UIManagementWindowQuestsTutorialId = -5;
	public static int UIManagementWindowBestiaryTutorialId = -6;

	static Dictionary<string, int> kw;
	/// <summary>
	/// Reads every BuiltinSettingsEntity once, in list order, and routes each to the field its Id
	/// names. If two records share an Id, both pass through the same case and the later one wins.
	/// For example, TurnsPenalty records of 10 then 40 leave GameplayCampTurnsPenalty at 40.
	/// Calling Load again repeats the pass: fields that have records are overwritten, and the rest
	/// keep their current values, not their initializers.
	/// </summary>
	public static void Load() {
		// The returned list is walked by index up to Count; an empty list leaves every field as it
		// is.
		var entities = GameDictionaries.GetAllDictionaryObjects<string, BuiltinSettingsEntity>();
		for (int i = 0; i < entities.Count; i++) {
			var builtinSettingsEntity = entities[i];
			// The case labels are exact, case-sensitive string compares. An Id that differs only
			// in letter case or spacing falls to the default branch and is only logged.
			switch (builtinSettingsEntity.Id) {
			// gameplay currency soul
			case "Gameplay.Currency.Soul.ItemId":
				// The field is an int but needs a record tagged ITEM_ID, not INT: each helper
				// reads its own entity property, here ItemId, and accepts only its own tag.
				ExtractItemId(builtinSettingsEntity, ref GameplayCurrencySoulItemId);
				break;
			// gameplay trap disarm suite
			case "Gameplay.TrapDisarmSuite.ItemId":
				ExtractItemId(builtinSettingsEntity, ref GameplayTrapDisarmSuiteItemId);
				break;
			case "Gameplay.TrapDisarmSuite.AmountRequired":
				ExtractUInt(builtinSettingsEntity, ref GameplayTrapDisarmSuiteAmountRequired);
				break;
			// gameplay chest key
			case "Gameplay.ChestKey.ItemId":
				ExtractItemId(builtinSettingsEntity, ref GameplayChestKeyItemId);
				break;
			case "Gameplay.ChestKey.AmountRequired":
				ExtractUInt(builtinSettingsEntity, ref GameplayChestKeyAmountRequired);
				break;
			// gameplay battle
			case "Gameplay.Battle.IgnoreBlocked.Radius":
				ExtractInt(builtinSettingsEntity, ref GameplayBattleIgnoreBlockedRadius);
				break;
			// gameplay camp
			case "Gameplay.Camp.TurnsPenalty":
				ExtractInt(builtinSettingsEntity, ref GameplayCampTurnsPenalty);
				break;
			// gameplay shop
			case "Gameplay.Shop.Tier1.Item.Amount":
				ExtractUInt(builtinSettingsEntity, ref GameplayShopTier1ItemAmount);
				break;
			case "Gameplay.Shop.Tier2.Item.Amount":
				ExtractUInt(builtinSettingsEntity, ref GameplayShopTier2ItemAmount);
				break;
			// gameplay passive effects
			case "Gameplay.PassiveEffect.Blindness.Evasion.Value":
				ExtractFloat(builtinSettingsEntity, ref GameplayPassiveEffectBlindnessEvasionValue);
				break;
			case "Gameplay.PassiveEffect.TacticImproveForwardPosition.Armor.Value":
				ExtractFloat(builtinSettingsEntity, ref GameplayPassiveEffectTacticImproveForwardPositionArmorValue);
				break;
			case "Gameplay.PassiveEffect.Poison.ActionSchemeId":
				ExtractActionSchemeId(builtinSettingsEntity, ref GameplayPassiveEffectPoisonActionSchemeId);
				break;
			case "Gameplay.PassiveEffect.Flame.ActionSchemeId":
				ExtractActionSchemeId(builtinSettingsEntity, ref GameplayPassiveEffectFlameActionSchemeId);
				break;
			// gameplay damage weakness default
			case "Gameplay.Weakness.Default.Damage.Mult":
				ExtractFloat(builtinSettingsEntity, ref GameplayWeaknessDefaultDamageMult);
				break;
			// gameplay damage strengths default
			case "Gameplay.Strengths.Default.Damage.Mult":
				ExtractFloat(builtinSettingsEntity, ref GameplayStrengthsDefaultDamageMult);
				break;
			// gameplay cinematic intro
			case "Gameplay.Cinematic.Intro.CinematicId":
				ExtractCinematicId(builtinSettingsEntity, ref GameplayCinematicIntroCinematicId);
				break;
			// gamer inventory default
			case "Gamer.Inventory.DefaultItems":
				// The field is replaced by the array the entity returns, so its length can change
				// from the default of zero to whatever size the data holds.
				ExtractItemIds(builtinSettingsEntity, ref GamerInventoryDefaultItems);
				break;
			// gamer party default
			case "Gamer.Party.DefaultCharacters.Ids.Demo":
				ExtractCharacterIds(builtinSettingsEntity, ref GamerPartyDefaultCharacterIdsDemo);
				break;
			case "Gamer.Party.DefaultCharacters.Ids.Release":
				ExtractCharacterIds(builtinSettingsEntity, ref GamerPartyDefaultCharacterIdsRelease);
				break;
			case "Gamer.Acts.DefaultNPCs":
				ExtractNPCIds(builtinSettingsEntity, ref GamerActsDefaultNPCs);
				break;
			// ui default sound
			case "UI.DefaultSound.ButtonClickId":
				ExtractSoundId(builtinSettingsEntity, ref UIDefaultSoundButtonClickId);
				break;
			case "UI.DefaultSound.WindowOpenId":
				ExtractSoundId(builtinSettingsEntity, ref UIDefaultSoundWindowOpenId);
				break;
			case "UI.DefaultSound.WindowCloseId":
				ExtractSoundId(builtinSettingsEntity, ref UIDefaultSoundWindowCloseId);
				break;
				// ui action sound
			case "UI.Action.Upgrade.SoundId":
				ExtractSoundId(builtinSettingsEntity, ref UIActionUpgradeSoundId);
				break;
			case "UI.Action.Buy.SoundId":
				ExtractSoundId(builtinSettingsEntity, ref UIActionBuySoundId);
				break;
			case "UI.Action.Craft.Done.SoundId":
				ExtractSoundId(builtinSettingsEntity, ref UIActionCraftDoneSoundId);
				break;
			case "UI.Action.Craft.RecipeUsed.SoundId":
				ExtractSoundId(builtinSettingsEntity, ref UIActionCraftRecipeUsedSoundId);
				break;
			// ui tutorials
			case "UI.ManagementWindow.Party.TutorialId":
				ExtractTutorialId(builtinSettingsEntity, ref UIManagementWindowPartyTutorialId);
				break;
			case "UI.ManagementWindow.Inventory.TutorialId":
				ExtractTutorialId(builtinSettingsEntity, ref UIManagementWindowInventoryTutorialId);
				break;
			case "UI.ManagementWindow.Abilities.TutorialId":
				ExtractTutorialId(builtinSettingsEntity, ref UIManagementWindowAbilitiesTutorialId);
				break;
			case "UI.ManagementWindow.Craft.TutorialId":
				ExtractTutorialId(builtinSettingsEntity, ref UIManagementWindowCraftTutorialId);
				break;
			case "UI.ManagementWindow.Quests.TutorialId":
				ExtractTutorialId(builtinSettingsEntity, ref UIManagementWindowQuestsTutorialId);
				break;
			case "UI.ManagementWindow.Bestiary.TutorialId":
				ExtractTutorialId(builtinSettingsEntity, ref UIManagementWindowBestiaryTutorialId);
				break;
			// battle ability summon character
			case "Battle.Ability.SummonCharacter.ActionSchemeId":
				ExtractActionSchemeId(builtinSettingsEntity, ref BattleAbilitySummonCharacterActionSchemeId);
				break;
			// battle ability regroup character
			case "Battle.Ability.RegroupCharacter.ActionSchemeId":
				ExtractActionSchemeId(builtinSettingsEntity, ref BattleAbilityRegroupCharacterActionSchemeId);
				break;
			// rogue like heal vfx
			case "RogueLike.Heal.VfxId":
				ExtractVfxId(builtinSettingsEntity, ref RogueLikeHealVfxId);
				break;
			// rogue like poison vfx
			case "RogueLike.Poison.VfxId":
				ExtractVfxId(builtinSettingsEntity, ref RogueLikePoisonVfxId);
				break;
			// rogue like flame vfx
			case "RogueLike.Flame.VfxId":
				ExtractVfxId(builtinSettingsEntity, ref RogueLikeFlameVfxId);
				break;
			// rogue event camp use action scheme id
			case "RogueLike.Event.Camp.Use.ActionSchemeId":
				ExtractActionSchemeId(builtinSettingsEntity, ref RogueLikeEventCampUseActionSchemeId);
				break;
			// rogue event chest mimic
			case "RogueLike.Event.Chest.Mimic.CharacterId":
				ExtractCharacterId(builtinSettingsEntity, ref RogueLikeEventChestMimicCharacterId);
				break;
			case "RogueLike.Event.Chest.Mimic.Chance100":
				// The mimic chance goes through ExtractInt, so its record must be tagged INT,
				// while the mimic character in the case above needs CHARACTER_ID.
				ExtractInt(builtinSettingsEntity, ref RogueLikeEventChestMimicChance100);
				break;
			// rogue event teleport
			case "RogueLike.Event.Teleport.BeforeActivation.VfxId":
				ExtractVfxId(builtinSettingsEntity, ref RogueLikeEventTeleportBeforeActivationVfxId);
				break;
			case "RogueLike.Event.Teleport.BeforeActivation.Delay01":
				ExtractFloat(builtinSettingsEntity, ref RogueLikeEventTeleportBeforeActivationDelay01);
				break;
			case "RogueLike.Event.Teleport.BeforeActivation.SoundId":
				ExtractSoundId(builtinSettingsEntity, ref RogueLikeEventTeleportBeforeActivationSoundId);
				break;
			case "RogueLike.Event.Teleport.AfterActivation.VfxId":
				ExtractVfxId(builtinSettingsEntity, ref RogueLikeEventTeleportAfterActivationVfxId);
				break;
			case "RogueLike.Event.Teleport.AfterActivation.Delay01":
				ExtractFloat(builtinSettingsEntity, ref RogueLikeEventTeleportAfterActivationDelay01);
				break;
			case "RogueLike.Event.Teleport.AfterActivation.SoundId":
				ExtractSoundId(builtinSettingsEntity, ref RogueLikeEventTeleportAfterActivationSoundId);
				break;
			// rogue event camp
			case "RogueLike.Event.Camp.BeforeActivation.VfxId":
				ExtractVfxId(builtinSettingsEntity, ref RogueLikeEventCampBeforeActivationVfxId);
				break;
			case "RogueLike.Event.Camp.BeforeActivation.Delay01":
				ExtractFloat(builtinSettingsEntity, ref RogueLikeEventCampBeforeActivationDelay01);
				break;
			case "RogueLike.Event.Camp.BeforeActivation.SoundId":
				ExtractSoundId(builtinSettingsEntity, ref RogueLikeEventCampBeforeActivationSoundId);
				break;
			case "RogueLike.Event.Camp.AfterActivation.VfxId":
				ExtractVfxId(builtinSettingsEntity, ref RogueLikeEventCampAfterActivationVfxId);
				break;
			case "RogueLike.Event.Camp.AfterActivation.Delay01":
				ExtractFloat(builtinSettingsEntity, ref RogueLikeEventCampAfterActivationDelay01);
				break;
			case "RogueLike.Event.Camp.AfterActivation.SoundId":
				ExtractSoundId(builtinSettingsEntity, ref RogueLikeEventCampAfterActivationSoundId);
				break;
			// rogue tile
			case "RogueLike.Tile.GreyscaleMultiplier":
				ExtractFloat(builtinSettingsEntity, ref RogueLikeTileGreyscaleMultiplier);
				break;
			// rogue sound
			case "RogueLike.Sound.TileDeniedId":
				ExtractSoundId(builtinSettingsEntity, ref RogueLikeSoundTileDeniedId);
				break;
			case "RogueLike.Sound.Sinmeter.Increase.SoundId":
				ExtractSoundId(builtinSettingsEntity, ref RogueLikeSoundSinmeterIncreaseSoundId);
				break;
			case "RogueLike.Sound.Sinmeter.Decrease.SoundId":
				ExtractSoundId(builtinSettingsEntity, ref RogueLikeSoundSinmeterDecreaseSoundId);
				break;
			// An unrecognised Id is only logged and the loop goes on, unlike a type mismatch on a
			// known Id, which throws out of Load.
			default:
				logger.Warning("unknown builtin settings with id=" + builtinSettingsEntity.Id);
				break;
			}
		}
	}


	/// <summary>
	/// Every Extract helper follows one pattern: check the tag with CheckExtract, assign the
	/// entity's typed property to the ref target, then log the Id and the new value. The assignment
	/// comes after the check, so a mismatch leaves the target field untouched.
	/// </summary>
	static void ExtractInt(BuiltinSettingsEntity entity, ref int value) {
		CheckExtract(entity, EBuiltinSettingsValueType.INT);
		value = entity.IntValue;
		logger.Debug("extract " +  entity.Id + " with value " + value);
	}

	static void ExtractLong(BuiltinSettingsEntity entity, ref long value) {
		CheckExtract(entity, EBuiltinSettingsValueType.LONG);
		value = entity.LongValue;
		logger.Debug("extract " +  entity.Id + " with value " + value);
	}

	static void ExtractFloat(BuiltinSettingsEntity entity, ref float value) {
		CheckExtract(entity, EBuiltinSettingsValueType.FLOAT);
		value = entity.FloatValue;
		logger.Debug("extract " +  entity.Id + " with value " + value);
	}

	static void ExtractString(BuiltinSettingsEntity entity, ref string value) {
		CheckExtract(entity, EBuiltinSettingsValueType.STRING);
		value = entity.StringValue;
		logger.Debug("extract " +  entity.Id + " with value " + value);
	}

	static void ExtractByte(BuiltinSettingsEntity entity, ref byte value) {
		CheckExtract(entity, EBuiltinSettingsValueType.BYTE);
		value = entity.ByteValue;
		logger.Debug("extract " +  entity.Id + " with value " + value);
	}

	static void ExtractUInt(BuiltinSettingsEntity entity, ref uint value) {
		CheckExtract(entity, EBuiltinSettingsValueType.UINT);
		value = entity.UIntValue;
		logger.Debug("extract " +  entity.Id + " with value " + value);
	}

	static void ExtractItemId(BuiltinSettingsEntity entity, ref int value) {
		CheckExtract(entity, EBuiltinSettingsValueType.ITEM_ID);
		value = entity.ItemId;
		logger.Debug("extract " +  entity.Id + " with value " + value);
	}

	/// <summary>
	/// Logs the array length rather than its elements, so the debug line stays short however many
	/// items the record lists.
	/// </summary>
	static void ExtractItemIds(BuiltinSettingsEntity entity, ref ItemElement[] value) {
		CheckExtract(entity, EBuiltinSettingsValueType.ITEM_IDS);
		value = entity.ItemIds;
		logger.Debug("extract " +  entity.Id + " with value (array length) " + value.Length);
	}

	static void ExtractSoundId(BuiltinSettingsEntity entity, ref int value) {
		CheckExtract(entity, EBuiltinSettingsValueType.SOUND_ID);
		value = entity.SoundId;
		logger.Debug("extract " +  entity.Id + " with value " + value);
	}

	static void ExtractTutorialId(BuiltinSettingsEntity entity, ref int value) {
		CheckExtract(entity, EBuiltinSettingsValueType.TUTORIAL_ID);
		value = entity.TutorialId;
		logger.Debug("extract " +  entity.Id + " with value " + value);
	}

	static void ExtractCinematicId(BuiltinSettingsEntity entity, ref int value) {
		CheckExtract(entity, EBuiltinSettingsValueType.CINEMATIC_ID);
		value = entity.CinematicId;
		logger.Debug("extract " +  entity.Id + " with value " + value);
	}

	static void ExtractActionSchemeId(BuiltinSettingsEntity entity, ref int value) {
		CheckExtract(entity, EBuiltinSettingsValueType.ACTION_SCHEME_ID);
		value = entity.ActionSchemeId;
		logger.Debug("extract " +  entity.Id + " with value " + value);
	}

	static void ExtractVfxId(BuiltinSettingsEntity entity, ref int value) {
		CheckExtract(entity, EBuiltinSettingsValueType.VFX_ID);
		value = entity.VfxId;
		logger.Debug("extract " +  entity.Id + " with value " + value);
	}

	static void ExtractCharacterId(BuiltinSettingsEntity entity, ref int value) {
		CheckExtract(entity, EBuiltinSettingsValueType.CHARACTER_ID);
		value = entity.CharacterId;
		logger.Debug("extract " +  entity.Id + " with value " + value);
	}

	static void ExtractCharacterIds(BuiltinSettingsEntity entity, ref int[] value) {
		CheckExtract(entity, EBuiltinSettingsValueType.CHARACTER_IDS);
		value = entity.CharacterIds;
		logger.Debug( "extract " + entity.Id + " with value (array length) " + value.Length);
	}

	/// <summary>
	/// Checks for the NPC_IDS tag but takes the entity's CharacterIds property, the same one
	/// ExtractCharacterIds reads after checking CHARACTER_IDS; only the tag separates the two kinds
	/// of record.
	/// </summary>
	static void ExtractNPCIds(BuiltinSettingsEntity entity, ref int[] value) {
		CheckExtract(entity, EBuiltinSettingsValueType.NPC_IDS);
		value = entity.CharacterIds;
		logger.Debug("extract " + entity.Id + " with value (array length) " + value.Length);
	}


	/// <summary>
	/// Compares the record's declared ValueType with the one the caller reads and throws a plain
	/// Exception on any difference. For example, an INT-tagged Gameplay.Camp.TurnsPenalty passes,
	/// while a FLOAT-tagged one throws with a message ending "has invalid valueType=FLOAT. It must
	/// be INT". Nothing in Load catches it.
	/// </summary>
	static void CheckExtract(BuiltinSettingsEntity entity, EBuiltinSettingsValueType requiredValueType) {
		if (entity.ValueType != requiredValueType) {
			throw new Exception("builtin settings with id=" + entity.Id + " has invalid valueType=" + entity.ValueType + ". It must be " + requiredValueType);
		}
	}
}
