/*
 * Starts a battle straight from given hero and enemy ids. The list overload builds the party and
 * the enemy list and hands them to the array overload. That overload checks sizes and the sequence
 * state, picks the first location and a random room scene, and switches the global sequence to a
 * battle state.
 */
using System.Collections.Generic;

public static class TestHelper {

	private static readonly Log4Unity logger = Log4Unity.GetLogger(typeof(TestHelper));

	public static bool StartBattle(int actRoomId, List<CharacterId> heroIds, List<CharacterId> enemyIds) {
		CharacterInfo[] gamerIds = null;
		// A null heroIds uses the current gamer's party instead. Otherwise ids with no matching
		// character entity are skipped, so all-unknown ids give an empty party that the other
		// overload rejects.
		if(heroIds != null) {
			List<CharacterInfo> list = new List<CharacterInfo>();
			for (int i = 0; i < heroIds.Count; i++) {
				CharacterId characterId = heroIds[i];
				CharacterEntity characterEntity = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(characterId.baseId, characterId.level);
				if (characterEntity == null) {
					continue;
				}
				CharacterInfo characterInfo = new CharacterInfo(characterId.baseId, characterId.level, characterEntity.ParamHP);
				// Researches every ability group index the entity defines for each test hero.
				for (int g = 0; g < characterEntity.AbilityGroupElements.Length; g++) {
					characterInfo.ResearchAbilityGroup(g);
				}
				list.Add(characterInfo);
			}
			gamerIds = list.ToArray();
		} else {
			gamerIds = GamerController.gamer.partyInfo.party;
		}

		List<CharacterIdAndPlaceholder> list2 = new List<CharacterIdAndPlaceholder>();
		for (int j = 0; j < enemyIds.Count; j++) {
			CharacterId id = enemyIds[j];
			// Every enemy gets the UNDEFINED placeholder subtype.
			list2.Add(new CharacterIdAndPlaceholder(id, ECharacterPlaceholderSubtype.UNDEFINED));
		}
		return StartBattle(actRoomId, gamerIds, list2);
	}

	public static bool StartBattle(int actRoomId, CharacterInfo[] gamerIds, List<CharacterIdAndPlaceholder> enemyIds) {
		// Both sides must have 1 to 3 members; otherwise it logs and returns false without
		// changing state.
		if (gamerIds.Length < 1 || gamerIds.Length > 3) {
			logger.Error("gamerIds count must be from 1 to " + 3 + ", now " + gamerIds.Length);
			return false;
		}
		if (enemyIds.Count < 1 || enemyIds.Count > 3) {
			logger.Error("enemyIds count must be from 1 to " + 3 + ", now " + enemyIds.Count);
			return false;
		}
		List<LocationEntity> allDictionaryObjects = GameDictionaries.GetAllDictionaryObjects<int, LocationEntity>();
		// Always uses the first location entity from the dictionary.
		LocationEntity locationEntity = (allDictionaryObjects.Count > 0) ? allDictionaryObjects[0] : null;
		if (locationEntity == null) {
			logger.Error("locationEntity is null");
			return false;
		}
		LocationRoomEntity locationRoomEntity = GameDictionaries.GetEntityById<int, LocationRoomEntity>(actRoomId);
		string[] prefabNames = locationRoomEntity.PrefabNames;
		// The scene is picked at random from the room's prefab names, so repeated calls may load
		// different scenes.
		string text = prefabNames.Random<string>();
		if (string.IsNullOrEmpty(text)) {
			logger.Error("Scene name is empty for " + TypeOf<LocationRoomEntity>.Name + " id=" + locationRoomEntity.Id);
			return false;
		}
		// Refuses to start while a global state change is already in progress.
		if (GlobalSequenceController.IsStateChanging) {
			logger.Error("Current sequence state is in not active");
			return false;
		}
		RogueLikeTileInfo currentTile = RogueLikeTileInfo.CreateBattleDebug(actRoomId, enemyIds);
		BattleInfo battleInfo = BattleController.CreateBattleInfo(locationEntity.Id, gamerIds, currentTile.x, currentTile.y, currentTile.battle.enemies, currentTile.battle.overrideRewards, GamerController.gamer.inventoryInfo.backpack, null, null, null);
		GlobalSequenceController.ChangeState(new BattleGlobalStateData(text, battleInfo));
		// Returns true once ChangeState has been called.
		return true;
	}
}
