/*
 * Runs the event panel for a battle tile. Setup caches the tile's battle info and rejects tiles
 * that have no enemies. Activation adds one enemy button per resolvable enemy, ready ability
 * buttons, an Attack button and, in debug builds only, a Skip button. Enemy levels are recomputed
 * from global buff modifiers by CalculateEnemyInfo, both for the buttons and again when the battle
 * is built. The onEnemyDamaged subscription and the enemyButtons list made in OnActivate are
 * undone in OnDeactivate, so OnEnemyDamaged only runs while the list exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class AbstractBattleRogueLikeMapEvent : AbstractRogueLikeMapEvent
{
    [SerializeField]
    private AudioClip showAudioClip = null;

    protected abstract string titleLocaleKey { get; }

    /// <summary>
    /// Pairs an enemy entry with its dictionary entity at the stored level (originEntity) and at
    /// the buff-adjusted level (modifiedEntity). When no adjusted entity can be found,
    /// modifiedEntity is the same object as originEntity.
    /// </summary>
    private struct BattleRogueLikeMapEventEnemyInfo
    {
        public CharacterIdAndPlaceholderAndHealth characterId;
        public CharacterEntity originEntity;
        public CharacterEntity modifiedEntity;

        public BattleRogueLikeMapEventEnemyInfo(CharacterIdAndPlaceholderAndHealth characterId, CharacterEntity originEntity, CharacterEntity modifiedEntity)
        {
            this.characterId = characterId;
            this.originEntity = originEntity;
            this.modifiedEntity = modifiedEntity;
        }
    }

    /// <summary>
    /// Holds only the buttons that were actually created. A button's position in this list can
    /// differ from its idx, so lookups go by idx.
    /// </summary>
    private List<EnemyEventButton> enemyButtons = null;
    private RogueLikeTileBattleInfo battleInfo = null;
    /// <summary>
    /// Set only when an ability or the debug skip resolves the tile, never by Attack. When it is
    /// set, OnDeactivate clears the LAST_USED position and adds the LOCATION flag.
    /// </summary>
    private bool isVisited = false;

    /// <summary>
    /// Caches the battle info for the later steps and returns false when the info is missing or the
    /// enemy list is null or empty. OnActivate reads battleInfo without a null check, so it depends
    /// on this having passed.
    /// </summary>
    protected override bool OnSetupState(RogueLikeTile tile)
    {
        battleInfo = tile.info.battle;

        return battleInfo != null && battleInfo.enemies != null && battleInfo.enemies.Count > 0;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // OnDeactivate checks battleInfo for null before unsubscribing, so clearing it here is
        // tolerated if deactivation happens later.
        battleInfo = null;
    }

    protected override bool OnActivate()
    {
        SetLocalizedTitle(titleLocaleKey);

        List<CharacterIdAndPlaceholderAndHealth> enemies = battleInfo.enemies;
        List<BattleRogueLikeMapEventEnemyInfo> infos = CalculateEnemyInfo(enemies);

        enemyButtons = new List<EnemyEventButton>();
        for(int c = 0; c < infos.Count; c++)
        {
            // Copies the loop index so each setup lambda captures its own value rather than the
            // shared loop variable. The same idx is matched later by OnEnemyDamaged.
            int idx = c;

            BattleRogueLikeMapEventEnemyInfo enemyInfo = infos[c];

            // The maxIndex argument is the last index, so the last button sits at zero and earlier
            // ones move left. For example, with 3 enemies, c=0 gives x=-50, c=1 gives -25 and c=2
            // gives 0.
            Vector3 offset = CalculateOffset(ERogueLikeEventStatePosition.LEFT, c, infos.Count - 1);

            // Shows how far the buffs moved the level. For example, stored level 2 with a +1
            // monster buff gives 1. If the fallback kept originEntity, the result is 0.
            int additionalLevel = enemyInfo.modifiedEntity.Level - enemyInfo.originEntity.Level;
            EnemyEventButton enemyButton = window.AddButton<EnemyEventButton>(ERogueLikeEventStatePosition.LEFT, false,
                GlobalAssetsController.RogueLikeEventEnemyButtonPrefab,
                (EnemyEventButton x) =>
                {
                    x.SetupEnemy(idx, enemyInfo.originEntity, enemyInfo.characterId, additionalLevel);
                    x.SetOffset(offset);
                }
            );

            // A failed button is logged and left out of enemyButtons. Damage updates for its idx
            // then find nothing.
            if(enemyButton == null)
            {
                logger.Error("OnActivate: " + typeof(EnemyEventButton).Name + " is null");
            }
            else
            {
                enemyButtons.Add(enemyButton);
            }
        }

        // Subscribed only after the buttons exist, because the handler walks enemyButtons. It is
        // removed in OnDeactivate.
        battleInfo.onEnemyDamaged += OnEnemyDamaged;

        // IGNORE_BATTLE abilities get a button only if they apply to this tile's type and are
        // ready now.
        List<AbstractRogueLikeAbility> passiveAbilities = RogueLikeController.GetRogueLikeAbilityByEffectType(ERogueLikeAbilityEffectType.IGNORE_BATTLE);
        if(passiveAbilities != null)
        {
            for(int c = 0; c < passiveAbilities.Count; c++)
            {
                AbstractRogueLikeAbility ability = passiveAbilities[c];
                if(ability.CheckType(tile.type) && ability.isReady)
                {
                    window.AddButton<CharacterAbilityEventButton>(ERogueLikeEventStatePosition.RIGHT, false,
                        GlobalAssetsController.RogueLikeEventCharacterAbilityButtonPrefab,
                        (CharacterAbilityEventButton x) =>
                        {
                            x.SetupAbility(ability);
                        },
                        (CharacterAbilityEventButton btn) =>
                        {
                            OnPressPassiveRogueLikeAbilityButton(btn, ability);
                        }
                    );
                }
            }
        }
        
        // DAMAGE_BATTLE abilities are offered under the same conditions and go through the same
        // press handler.
        List<AbstractRogueLikeAbility> damageAbilities = RogueLikeController.GetRogueLikeAbilityByEffectType(ERogueLikeAbilityEffectType.DAMAGE_BATTLE);
        if(damageAbilities != null)
        {
            for(int c = 0; c < damageAbilities.Count; c++)
            {
                AbstractRogueLikeAbility ability = damageAbilities[c];
                if(ability.CheckType(tile.type) && ability.isReady)
                {
                    window.AddButton<CharacterAbilityEventButton>(ERogueLikeEventStatePosition.RIGHT, false,
                        GlobalAssetsController.RogueLikeEventCharacterAbilityButtonPrefab,
                        (CharacterAbilityEventButton x) =>
                        {
                            x.SetupAbility(ability);
                        },
                        (CharacterAbilityEventButton btn) =>
                        {
                            OnPressPassiveRogueLikeAbilityButton(btn, ability);
                        }
                    );
                }
            }
        }

        window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.EXIT, true,
            GlobalAssetsController.RogueLikeEventButtonWithTextPrefab,
            (CommonEventButton x) =>
            {
                x.SetupLocalizedText("Glossary/Action/Attack");
            },
            OnPressAttackButton
        );

        // The handler checks Defines.isDebug again, so the skip does nothing outside debug builds.
        if(Defines.isDebug)
        {
            window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.EXIT, false,
                GlobalAssetsController.RogueLikeEventButtonWithTextPrefab,
                (CommonEventButton x) =>
                {
                    x.SetupLocalizedText("Glossary/Action/Skip");
                },
                OnPressCheatButton
            );
        }
        
        GlobalSoundController.PlayCustomSound(showAudioClip);

        return true;
    }

    /// <summary>
    /// The returned mask is merged and saved by the base Deactivate. Without isVisited, nothing
    /// beyond the zero mask is requested here.
    /// </summary>
    protected override ELoadInfoMask OnDeactivate()
    {
        if(battleInfo != null)
        {
            battleInfo.onEnemyDamaged -= OnEnemyDamaged;
        }

        if(enemyButtons != null)
        {
            enemyButtons.Clear();
            enemyButtons = null;
        }

        ELoadInfoMask loadInfo = (ELoadInfoMask)0;
        if(isVisited)
        {
            RogueLikeController.ClearPosition(ERogueLikePositionType.LAST_USED);
            loadInfo |= ELoadInfoMask.LOCATION;
        }
        
        return loadInfo;
    }

    /// <summary>
    /// Builds and starts the battle. The room comes from tile.actRoomId, unless the tile is BOSS
    /// and the location's difficulty names a boss room that exists. Only buff lists with at least
    /// one entry are passed on. The enemies are recomputed with the same modifier list that is
    /// handed to CreateBattleInfo. The state change happens before Deactivate, and isVisited stays
    /// false.
    /// </summary>
    public void OnPressAttackButton(CommonEventButton button)
    {
        int locationId = RogueLikeController.LocationId;
        LocationRoomEntity roomEntity = GameDictionaries.GetEntityById<int, LocationRoomEntity>(tile.actRoomId);
        string[] roomPrefabNames = roomEntity.PrefabNames;
        List<AbstractQuestInfo> additionalQuests = new List<AbstractQuestInfo>();
        Dictionary<int, List<BuffInfo>> playerBuffs = new Dictionary<int, List<BuffInfo>>();

        RogueLikeLocationInfo locationInfo = GamerController.gamer.GetLocationById(RogueLikeController.LocationId);
        QuestProcessor.CollectQuests(GamerController.gamer.questsInfo, locationInfo, additionalQuests);

        // With no location info, no buffs are sent and the ordinary room prefabs are kept.
        if(locationInfo != null)
        {
            Dictionary<int, List<BuffInfo>> buffs = locationInfo.buffs;
            if(buffs != null)
            {
                foreach(KeyValuePair<int, List<BuffInfo>> buffPair in buffs)
                {
                    if(buffPair.Value != null && buffPair.Value.Count > 0)
                    {
                        playerBuffs.Add(buffPair.Key, buffPair.Value);
                    }
                }
            }

            if(tile.type == ERogueLikeTileType.BOSS)
            {
                RogueLikeDifficultyInfo difficulty = RogueLikeController.GetLocationDifficultyByLevel(locationInfo.id, locationInfo.level);
                if(difficulty != null)
                {
                    LocationRoomEntity bossRoom = GameDictionaries.GetEntityById<int, LocationRoomEntity>(difficulty.bossRoomId);
                    if(bossRoom != null)
                    {
                        roomPrefabNames = bossRoom.PrefabNames;
                    }
                }
            }
        }

        List<IGlobalBuffModifier> modifiers = new List<IGlobalBuffModifier>();
        RogueLikeController.GlobalBuffs.GetModifiers(modifiers);

        List<CharacterIdAndPlaceholderAndHealth> characters = new List<CharacterIdAndPlaceholderAndHealth>();
        // Enemies whose stored entity is missing are dropped by CalculateEnemyInfo, so the battle
        // can get fewer characters than battleInfo.enemies holds.
        List<BattleRogueLikeMapEventEnemyInfo> infos = CalculateEnemyInfo(modifiers, battleInfo.enemies);
        for(int c = 0; c < infos.Count; c++)
        {
            BattleRogueLikeMapEventEnemyInfo enemyInfo = infos[c];

            // The battle receives the adjusted level, while keeping the original placeholder
            // subtype and damage state.
            CharacterId characterId = new CharacterId(enemyInfo.modifiedEntity.BaseId, enemyInfo.modifiedEntity.Level);
            CharacterIdAndPlaceholder idAndPlaceholder = new CharacterIdAndPlaceholder(characterId, enemyInfo.characterId.placeholderSubtype);
            CharacterIdAndPlaceholderAndHealth enemy = new CharacterIdAndPlaceholderAndHealth(idAndPlaceholder, enemyInfo.characterId.damaged);
            characters.Add(enemy);
        }

        BattleInfo battle = BattleController.CreateBattleInfo(locationId, GamerController.gamer.partyInfo.party, tile.x, tile.y, characters,
            battleInfo.overrideRewards, GamerController.gamer.inventoryInfo.backpack, playerBuffs, additionalQuests, modifiers);

        // One prefab name is taken from the chosen room's list through Random().
        string roomPrefabName = roomPrefabNames.Random();
        GlobalSequenceController.ChangeState(new BattleGlobalStateData(roomPrefabName, battle));

        Deactivate();
    }

    /// <summary>
    /// Ignores null abilities and abilities that are not ready. UseAbility reports success and
    /// whether the tile is resolved. On success with removeAbility, the tile counts as visited and
    /// the panel closes. On success without it, only this button is removed. On failure nothing
    /// changes.
    /// </summary>
    public void OnPressPassiveRogueLikeAbilityButton(CharacterAbilityEventButton button, AbstractRogueLikeAbility ability)
    {
        if(ability == null)
        {
            logger.Error("OnPressPassiveRogueLikeAbilityButton: ability is null");
            return;
        }
        
        if(!ability.isReady)
        {
            logger.Error("OnPressPassiveRogueLikeAbilityButton: ability is not ready");
            return;
        }
        
        bool removeAbility;
        bool result = RogueLikeController.UseAbility(ability, tile, out removeAbility);
        if(result)
        {
            if(removeAbility)
            {
                isVisited = true;
                Deactivate();
            }
            else
            {
                window.Remove(button);
            }
        }
    }

    /// <summary>
    /// Debug-only skip. It unblocks tiles around this one within the configured radius, counts a
    /// turn and closes the panel as visited. It does nothing when there is no current location
    /// info.
    /// </summary>
    public void OnPressCheatButton(CommonEventButton button)
    {
        if(Defines.isDebug)
        {
            RogueLikeLocationInfo locationInfo = RogueLikeController.LocationInfo;
            if(locationInfo != null)
            {
                RogueLikeController.UnblockTile(tile.x, tile.y, BuiltinSettingsController.GameplayBattleIgnoreBlockedRadius);
                locationInfo.IncrementTurnsDone();

                isVisited = true;
                Deactivate();
            }
        }
    }

    /// <summary>
    /// Reads the current global buff modifiers and delegates to the overload below.
    /// </summary>
    private List<BattleRogueLikeMapEventEnemyInfo> CalculateEnemyInfo(List<CharacterIdAndPlaceholderAndHealth> enemyIds)
    {
        List<IGlobalBuffModifier> modifiers = new List<IGlobalBuffModifier>();
        RogueLikeController.GlobalBuffs.GetModifiers(modifiers);

        return CalculateEnemyInfo(modifiers, enemyIds);
    }

    /// <summary>
    /// Resolves each enemy at its stored level. Heroes, and any subtype not listed in the switch,
    /// get no level addition. Monsters, and bosses or sinlords, each use their own buff. The sum is
    /// clamped to 1..5: for example, stored level 4 with a +3 boss buff becomes 5. If that level
    /// has no entity, the base id's max level is tried, and then originEntity is used.
    /// </summary>
    private List<BattleRogueLikeMapEventEnemyInfo> CalculateEnemyInfo(List<IGlobalBuffModifier> modificators, List<CharacterIdAndPlaceholderAndHealth> enemyIds)
    {
        List<BattleRogueLikeMapEventEnemyInfo> infos = new List<BattleRogueLikeMapEventEnemyInfo>();

        for(int c = 0; c < enemyIds.Count; c++)
        {
            CharacterIdAndPlaceholderAndHealth enemyId = enemyIds[c];
            CharacterEntity originEntity = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(enemyId.baseId, enemyId.level);
            // Enemies without an entity at their stored level are skipped entirely.
            if(originEntity != null)
            {
                int levelAddition = 0;
                switch(originEntity.SubType)
                {
                    case ECharacterSubType.HERO:
                        break;
                    case ECharacterSubType.MONSTER:
                        levelAddition = GlobalBuff.GetGlobalBuffValue(modificators, EGlobalBuffModifierType.ADDITIONAL_MONSTER_LEVEL);
                        break;
                    case ECharacterSubType.BOSS:
                    case ECharacterSubType.SINLORD:
                        levelAddition = GlobalBuff.GetGlobalBuffValue(modificators, EGlobalBuffModifierType.ADDITIONAL_BOSS_AND_SINLORD_LEVEL);
                        break;
                }

                int level = Mathf.Clamp(enemyId.level + levelAddition, 1, 5);

                CharacterEntity modifiedEntity = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(enemyId.baseId, level);
                if(modifiedEntity == null)
                {
                    logger.Error("CalculateEnemyInfo: not found " + typeof(CharacterEntity).Name + " for level=" + level + ", looking for max level for " + typeof(CharacterEntity).Name + " baseId=" + enemyId.baseId);

                    int maxLevel = GameDictionaries.GetCharacterEntityMaxLevel(enemyId.baseId);
                    modifiedEntity = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(enemyId.baseId, maxLevel);
                    if(modifiedEntity != null)
                    {
                        logger.Debug("CalculateEnemyInfo: found " + typeof(CharacterEntity).Name + " for baseId=" + enemyId.baseId + " and max level=" + maxLevel);
                    }
                    else
                    {
                        logger.Error("CalculateEnemyInfo: not found " + typeof(CharacterEntity).Name + " for baseId=" + enemyId.baseId + " and max level" + maxLevel);
                    }
                }

                if(modifiedEntity == null)
                {
                    modifiedEntity = originEntity;
                }

                infos.Add(new BattleRogueLikeMapEventEnemyInfo(enemyId, originEntity, modifiedEntity));
            }
        }

        return infos;
    }

    /// <summary>
    /// Updates every button whose idx matches. The button entity's ParamHP is treated as the
    /// previous HP, and the new HP is derived from it by the damaged character's CalculateHp.
    /// </summary>
    private void OnEnemyDamaged(int idx, int damage, CharacterIdAndPlaceholderAndHealth characterId)
    {
        for(int c = 0; c < enemyButtons.Count; c++)
        {
            EnemyEventButton enemyButton = enemyButtons[c];
            if(enemyButton == null || enemyButton.idx != idx)
            {
                continue;
            }

            int prevHp = enemyButton.entity.ParamHP;
            int hp = characterId.CalculateHp(prevHp);
            enemyButton.UpdateState(hp, prevHp, false);
        }
    }
}
