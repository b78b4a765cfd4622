/*
 * Runs one battle scene. A single live instance builds its sub-controllers in Awake, loads them
 * from the battle info in Start, and starts the fight once the global battle state is active; each
 * stage is exposed through static flags and one-shot callback queues. Ending the battle waits two
 * seconds, writes the outcome into the gamer's location, inventory, party and quest data, saves,
 * and then shows the result window or returns to the map. Two static dictionaries, filled from
 * creation events, map placeholder types to their character and placeholder. Static helpers roll
 * enemy teams, boss teams, chest contents and shop stock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleController : AbstractStateController
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<BattleController>();

	/// <summary>
	/// One-shot queues for callers that arrive before a stage is reached; each queue is invoked
	/// once when its stage flag turns true and then set to null.
	/// </summary>
	private static Action onInitialized = null;
	private static Action onReady = null;
	private static Action onStarted = null;
	/// <summary>
	/// Invoked with the result when the first StopBattle call ends the battle, before the
	/// two-second delay and before any data is written.
	/// </summary>
	public static Action<EBattleResultType> onCompleted = null;

	private BattleBlackFade battleBlackFade;

	/// <summary>
	/// The live battle controller; every static accessor and static entry point goes through it and
	/// yields null or returns early while it is unset.
	/// </summary>
	private static BattleController instance;

	private BattleInfo battleInfo;

	/// <summary>
	/// Stage flags, set in the order initialized, ready, started, completed, and all reset in
	/// OnDestroy so the next battle scene starts from false.
	/// </summary>
	public static bool isInitialized { get; private set; }
	public static bool isReady { get; private set; }
	public static bool isStarted { get; private set; }
	public static bool isCompleted { get; private set; }

	private BattleControlController control;
	private BattleTeamController team;
	private BattlePlaceholderController placeholder;
	private BattleCursorController cursor;
	private BattlePoolController pool;
	private BattleVFXController vfx;
	private BattleProjectileController projectile;
	private BattleRewardsController rewards;
	private BattleCountersController counters;
	private BattlePreloaderController preloader;
	private BattleBanterController banter;
	private BattleAmbientController ambient;
	private BattleQuestsController quests;

	/// <summary>
	/// Each accessor returns null when no battle instance exists, so callers outside a battle must
	/// null-check the result.
	/// </summary>
	public static BattleControlController Control { get { return instance != null ? instance.control : null; } }
	public static BattleTeamController Team { get { return instance != null ? instance.team : null; } }
	public static BattlePlaceholderController Placeholder { get { return instance != null ? instance.placeholder : null; } }
	public static BattleCursorController Cursor { get { return instance != null ? instance.cursor : null; } }
	public static BattlePoolController Pool { get { return instance != null ? instance.pool : null; } }
	public static BattleVFXController Vfx { get { return instance != null ? instance.vfx : null; } }
	public static BattleProjectileController Projectile { get { return instance != null ? instance.projectile : null; } }
	public static BattleRewardsController Rewards { get { return instance != null ? instance.rewards : null; } }
	public static BattleCountersController Counters { get { return instance != null ? instance.counters : null; } }
	public static BattlePreloaderController Preloader { get { return instance != null ? instance.preloader : null; } }
	public static BattleBanterController Banter { get { return instance != null ? instance.banter : null; } }
	public static BattleAmbientController Ambient { get { return instance != null ? instance.ambient : null; } }
	public static BattleQuestsController Quests { get { return instance != null ? instance.quests : null; } }

	/// <summary>
	/// Builds the sub-controllers, hooks the creation events that fill the static registries, marks
	/// the controller initialized and locates the fade object.
	/// </summary>
	private void Awake()
	{
		// Assigned first, so that the static accessors already resolve when the onInitialized
		// callbacks run a few lines below.
		instance = this;

		control = AddSubController<BattleControlController>();
		team = AddSubController<BattleTeamController>();
		placeholder = AddSubController<BattlePlaceholderController>();
		cursor = AddSubController<BattleCursorController>();
		pool = AddSubController<BattlePoolController>();
		vfx = AddSubController<BattleVFXController>();
		projectile = AddSubController<BattleProjectileController>();
		rewards = AddSubController<BattleRewardsController>();
		counters = AddSubController<BattleCountersController>();
		preloader = AddSubController<BattlePreloaderController>();
		banter = AddSubController<BattleBanterController>();
		ambient = AddSubController<BattleAmbientController>();
		quests = AddSubController<BattleQuestsController>();

		// These static events feed the characters and placeholders dictionaries; OnDestroy
		// unsubscribes them to match.
		Character.onCreated += OnCharacterCreated;
		Character.onDestroyed += OnCharacterDestroyed;
		CharacterPlaceholder.onCreated += OnCharacterPlaceholderCreated;
		CharacterPlaceholder.onDestroyed += OnCharacterPlaceholderDestroyed;

		// The flag is set before the queue runs, so a callback that calls RunAfterInitialize again
		// runs at once instead of being queued into a list that is about to be dropped.
		isInitialized = true;
		if (onInitialized != null)
		{
			onInitialized();
			onInitialized = null;
		}

		// A missing fade is only logged; BlackIn and BlackOut then return null instead of a
		// coroutine.
		this.battleBlackFade = GameObject.FindObjectOfType<BattleBlackFade>();
		if (this.battleBlackFade == null)
		{
			logger.Error("battleBlackFade not found on scene " + SceneManager.GetActiveScene().name);
		}
	}

	/// <summary>
	/// Must be called after Awake and before Start, because Start passes this value to the team,
	/// rewards and quests setup.
	/// </summary>
	public void SetBattleInfo(BattleInfo battleInfo)
	{
		this.battleInfo = battleInfo;
	}

	/// <summary>
	/// Sets up the team, rewards and quest sub-controllers from the battle info, marks the battle
	/// ready, then starts it at once or waits for the global battle state to become active.
	/// </summary>
	private void Start()
	{
		team.Setup(battleInfo);
		rewards.Setup(battleInfo);
		quests.Setup(battleInfo);

		// The same pattern as in Awake: the flag is set before the queued callbacks run, and the
		// queue is emptied afterwards.
		isReady = true;
		if (onReady != null)
		{
			onReady();
			onReady = null;
		}

		// With no global battle state, for example when the scene runs on its own, the battle
		// activates immediately.
		IGlobalState state = GlobalSequenceController.GetState(EGlobalStateType.BATTLE);
		if (state != null)
		{
			if (state.activeType == EGlobalStateActivateType.ACTIVE)
			{
				OnBattleActivated();
			}
			else
			{
				state.onActivated += OnBattleActivated;
			}
		}
		else
		{
			OnBattleActivated();
		}
	}

	/// <summary>
	/// Reached either directly from Start or from the state's onActivated event.
	/// </summary>
	private void OnBattleActivated()
	{
		IGlobalState state = GlobalSequenceController.GetState(EGlobalStateType.BATTLE);
		if (state != null)
		{
			// Unsubscribing keeps a later activation of the same state from starting the battle a
			// second time.
			state.onActivated -= OnBattleActivated;
		}

		// After a 0.85 second delay, the team controller advances, the started flag and its queue
		// fire, and the tutorial system gets the battle-started trigger, in that order.
		RuntimeController.Delay(new WaitForSeconds(0.85f), () =>
		{
			team.Next();

			isStarted = true;
			if (onStarted != null)
			{
				onStarted();
				onStarted = null;
			}

			GlobalTutorialController.Triggers.Invoke(ECustomTriggerType.BATTLE_STARTED);
		});
	}

	/// <summary>
	/// Resets the stage flags and empties the static registries, since these outlive the scene as
	/// statics.
	/// </summary>
	private void OnDestroy()
	{
		isInitialized = false;
		isReady = false;
		isStarted = false;
		isCompleted = false;

		// The registries are also cleared by the destroy events, but clearing here drops any
		// entries left when the scene unloads.
		characters.Clear();
		placeholders.Clear();

		Character.onCreated -= OnCharacterCreated;
		Character.onDestroyed -= OnCharacterDestroyed;
		CharacterPlaceholder.onCreated -= OnCharacterPlaceholderCreated;
		CharacterPlaceholder.onDestroyed -= OnCharacterPlaceholderDestroyed;
	}

	/// <summary>
	/// Runs the callback now if the stage has been reached, otherwise queues it for the moment the
	/// flag turns true; a null callback is ignored. RunWhenReady and RunWhenStarted follow the same
	/// rule for their stages.
	/// </summary>
	public static void RunAfterInitialize(Action callback)
	{
		if (callback != null)
		{
			if (isInitialized)
			{
				callback();
			}
			else
			{
				onInitialized += callback;
			}
		}
	}

	public static void RunWhenReady(Action callback)
	{
		if (callback != null)
		{
			if (isReady)
			{
				callback();
			}
			else
			{
				onReady += callback;
			}
		}
	}

	public static void RunWhenStarted(Action callback)
	{
		if (callback != null)
		{
			if (isStarted)
			{
				callback();
			}
			else
			{
				onStarted += callback;
			}
		}
	}

	/// <summary>
	/// Does nothing when no battle is running.
	/// </summary>
	public static void StopBattle(EBattleResultType resultType, List<CharacterInfo> characterInfos, List<ItemInfo> inventoryInfos)
	{
		if (instance == null) return;

		instance.StopBattleInternal(resultType, characterInfos, inventoryInfos);
	}

	/// <summary>
	/// Only the first call takes effect; later calls, including ones with a different result, are
	/// ignored because isCompleted is already true.
	/// </summary>
	private void StopBattleInternal(EBattleResultType resultType, List<CharacterInfo> characterInfos, List<ItemInfo> inventoryInfos)
	{
		if (!isCompleted)
		{
			if (onCompleted != null)
			{
				onCompleted(resultType);
			}

			isCompleted = true;

			// The outcome is applied two seconds after the completion callback, using the
			// location, coordinates and quests held in this battle's info.
			RuntimeController.Delay(new WaitForSeconds(2f), () =>
			{
				RogueLikeLocationInfo locationInfo = GamerController.gamer.GetLocationById(this.battleInfo.locationId);
				if (locationInfo != null)
				{
					switch (resultType)
					{
						case EBattleResultType.VICTORY:
							{
								// Tile and quest updates only happen when the battle's coordinates
								// lie inside the location; rewards, inventory, party and save
								// below run either way.
								if (locationInfo.Contains(this.battleInfo.x, this.battleInfo.y))
								{
									RogueLikeTileInfo tileInfo = locationInfo.Get(this.battleInfo.x, this.battleInfo.y);
									if (tileInfo != null)
									{
										tileInfo.status = ERogueLikeTileStatus.VISITED;
										// Marks the fought tile visited and unblocks tiles around
										// it, using the radius from the built-in gameplay
										// settings.
										locationInfo.UnblockTile(tileInfo.x, tileInfo.y, BuiltinSettingsController.GameplayBattleIgnoreBlockedRadius);
									}

									locationInfo.IncrementTurnsDone();

									if (quests != null)
									{
										List<AbstractQuestInfo> questStateInfos = quests.GetQuestInfos();
										if (questStateInfos != null && questStateInfos.Count > 0)
										{
											// For every quest with a current state, the
											// passed-battles counter grows by one and each
											// right-team member adds a kill to its monster id and
											// race id, so a quest state receives the kills of this
											// one battle.
											for (int i = 0; i < questStateInfos.Count; i++)
											{
												AbstractQuestInfo questInfo = questStateInfos[i];
												if (questInfo == null) continue;

												QuestStateInfo questStateInfo = questInfo.GetCurrentState();
												if (questStateInfo == null) continue;
												
												questStateInfo.IncrementCounter(ERogueLikeCounterType.PASSED_BATTLES);

												Team targetTeam = Team.GetTeamByType(ETeamType.TEAM_RIGHT);
												for (int j = 0; j < targetTeam.members.Count; j++)
												{
													Character targetTeamCharacter = targetTeam.members[j];
													if (targetTeamCharacter != null)
													{
														questStateInfo.IncrementKillsByMonsterId(targetTeamCharacter.baseId);
														questStateInfo.IncrementKillsByRaceId(targetTeamCharacter.raceId);
													}
												}
											}
										}
									}
								}

								// The inventory is first replaced from the battle's inventory list
								// and then the rolled rewards are added, so rewards are not lost
								// by the apply step.
								List<ItemInfo> rewards = this.rewards.GetRewards();

								GamerController.gamer.inventoryInfo.Apply(inventoryInfos);
								GamerController.gamer.inventoryInfo.AddItems(rewards);

								GamerController.gamer.partyInfo.Apply(characterInfos);

								locationInfo.buffs.Clear();

								// Clearing LAST_USED while leaving LAST_POSITION untouched keeps
								// the party on the won tile; FLEE and DEFEAT instead move it back
								// to PREV_POSITION.
								locationInfo.ClearPosition(ERogueLikePositionType.LAST_USED);

								GamerController.gamer.Save(EnumUtils.ALL_LOAD_INFO_MASK, locationInfo.id);

								Dictionary<EBattleCounterType, int> counters = this.counters.GetCounters();
								// On victory the result window is shown rather than a direct
								// return to the map.
								BattleResultWindow.ShowWindow(locationInfo.id, locationInfo.level, counters, rewards);

								break;
							}
						// Keeps the party and inventory changes from the battle but grants no
						// rewards, and puts the party back on its previous tile.
						case EBattleResultType.FLEE:
							{
								GamerController.gamer.inventoryInfo.Apply(inventoryInfos);

								GamerController.gamer.partyInfo.Apply(characterInfos);

								locationInfo.buffs.Clear();

								Vector2i prevPos = locationInfo.GetPosition(ERogueLikePositionType.PREV_POSITION);
								locationInfo.SetPosition(ERogueLikePositionType.LAST_POSITION, prevPos);
								locationInfo.ClearPosition(ERogueLikePositionType.LAST_USED);

								GamerController.gamer.Save(EnumUtils.ALL_LOAD_INFO_MASK, locationInfo.id);

								ReturnToRogueLikeMap(locationInfo.id, locationInfo.level);
								break;
							}
						// No inventory or party data is applied, and only the location part of the
						// save is written, so the party and inventory stay as they were saved
						// before.
						case EBattleResultType.DEFEAT:
							{
								Vector2i prevPos = locationInfo.GetPosition(ERogueLikePositionType.PREV_POSITION);
								locationInfo.SetPosition(ERogueLikePositionType.LAST_POSITION, prevPos);
								locationInfo.ClearPosition(ERogueLikePositionType.LAST_USED);

								GamerController.gamer.Save(ELoadInfoMask.LOCATION, locationInfo.id);

								ReturnToRogueLikeMap(locationInfo.id, locationInfo.level);
								break;
							}
					}
				}
				else
				{
					logger.Error("locationInfo is null, can't complete battle");
				}
			});
		}
	}

	/// <summary>
	/// Goes back to the map only if the gamer's current location matches both id and level;
	/// otherwise it runs the fallback, or opens the menu when there is none.
	/// </summary>
	public static void ReturnToRogueLikeMap(int locationId, int locationLevel, Action fallback = null)
	{
		RogueLikeLocationInfo locationInfo = GamerController.gamer.GetCurrentLocation();
		if (locationInfo != null && locationInfo.id == locationId && locationInfo.level == locationLevel)
		{
			GlobalSequenceController.ChangeState(new RogueLikeGlobalStateData(locationId, locationLevel));
		}
		else if (fallback != null)
		{
			fallback();
		}
		else
		{
			GlobalSequenceController.ChangeState(EmptyGlobalStateData.MENU);
		}
	}

	/// <summary>
	/// Static registry of which character stands on each placeholder type; one character per type.
	/// </summary>
	private static readonly Dictionary<ECharacterPlaceholderType, Character> characters = new Dictionary<ECharacterPlaceholderType, Character>();

	public static Character GetCharacterByType(ECharacterPlaceholderType type)
	{
		Character character = characters.ContainsKey(type) ? characters[type] : null;
		return character;
	}

	/// <summary>
	/// Detaches a character from its placeholder and drops its registry entry, refusing and logging
	/// when the character has no placeholder or the type is absent.
	/// </summary>
	public static bool RemoveCharacterPlaceholder(Character character)
	{
		if (character == null)
		{
			return false;
		}

		if (character.placeholder == null)
		{
			logger.Error("RemoveCharacterPlaceholder: character " + character.debugName + " doens't have placeholder");
			return false;
		}

		ECharacterPlaceholderType placeholderType = character.placeholder.placeholderType;
		if (!characters.ContainsKey(placeholderType))
		{
			logger.Error("RemoveCharacterPlaceholder: placeholderType " + placeholderType + " not assigned to any character");
			return false;
		}

		Character otherCharacter = characters[placeholderType];
		// A null value under the type is treated as belonging to this character and is removed as
		// well.
		if (otherCharacter != null && otherCharacter != character)
		{
			logger.Error("RemoveCharacterPlaceholder: placeholderType " + placeholderType + " assigned to another character " + otherCharacter.debugName + " instead " + character.debugName);
			return false;
		}

		characters.Remove(placeholderType);

		character.AttachToPlaceholder(null);

		return true;
	}

	/// <summary>
	/// Registers a character on a free placeholder and attaches it; a character that already has a
	/// placeholder, or a type that is already taken, makes the call return false without changes.
	/// </summary>
	public static bool AddCharacterPlaceholder(Character character, CharacterPlaceholder placeholder)
	{
		if (character == null)
		{
			return false;
		}

		if (character.placeholder != null)
		{
			logger.Error("RemoveCharacterPlaceholder: character " + character.debugName + " already contains placeholder " + character.placeholder.placeholderType);
			return false;
		}

		if (placeholder == null)
		{
			return false;
		}

		if (characters.ContainsKey(placeholder.placeholderType))
		{
			logger.Error("RemoveCharacterPlaceholder: placeholder " + placeholder.placeholderType + " already assigned to another character");
			return false;
		}

		characters.Add(placeholder.placeholderType, character);

		character.AttachToPlaceholder(placeholder);

		return true;
	}

	/// <summary>
	/// Moves a character to a new placeholder; if another character holds the new type, the two
	/// swap types in the registry.
	/// </summary>
	private static bool ReplaceCharacterPlaceholder(Character character, CharacterPlaceholder newPlaceholder)
	{
		if (character == null)
		{
			return false;
		}

		if (newPlaceholder == null)
		{
			return false;
		}

		ECharacterPlaceholderType oldPlaceholderType = character.placeholder.placeholderType;
		ECharacterPlaceholderType newPlaceholderType = newPlaceholder.placeholderType;
		if (!characters.ContainsKey(oldPlaceholderType))
		{
			return false;
		}

		// Removing the old key first is what lets the displaced character be added under it in the
		// swap branch below without a duplicate-key error.
		characters.Remove(oldPlaceholderType);
		character.AttachToPlaceholder(newPlaceholder);

		if (!characters.ContainsKey(newPlaceholderType))
		{
			characters.Add(newPlaceholderType, character);
		}
		else
		{
			// Example: character A on type X moves to type Y held by B; Y then maps to A and X
			// maps to B. B's own placeholder link is not changed here.
			Character tmp = characters[newPlaceholderType];
			characters[newPlaceholderType] = character;
			characters.Add(oldPlaceholderType, tmp);
		}

		return true;
	}

	/// <summary>
	/// Registers a newly created character under its placeholder's type, replacing any earlier
	/// entry for that type.
	/// </summary>
	private void OnCharacterCreated(Character character)
	{
		if (character == null)
		{
			return;
		}

		if (character.placeholder != null)
		{
			ECharacterPlaceholderType placeholderType = character.placeholder.placeholderType;
			if (!characters.ContainsKey(placeholderType))
			{
				characters.Add(placeholderType, character);
			}
			else
			{
				characters[placeholderType] = character;
			}
		}
		else
		{
			logger.Error("OnCharacterCreated: character placeholder is null");
		}
	}

	/// <summary>
	/// Removes the registry entry for the character's placeholder type, whichever character it
	/// points to.
	/// </summary>
	private void OnCharacterDestroyed(Character character)
	{
		if (character == null)
		{
			return;
		}

		if (character.placeholder != null)
		{
			ECharacterPlaceholderType placeholderType = character.placeholder.placeholderType;
			if (characters.ContainsKey(placeholderType))
			{
				characters.Remove(placeholderType);
			}
		}
		else
		{
			logger.Error("OnCharacterDestroyed: character placeholder is null");
		}
	}

	/// <summary>
	/// Static registry of the placeholder object for each type, filled and emptied by the
	/// placeholder creation events.
	/// </summary>
	private static readonly Dictionary<ECharacterPlaceholderType, CharacterPlaceholder> placeholders = new Dictionary<ECharacterPlaceholderType, CharacterPlaceholder>();

	public static CharacterPlaceholder GetCharacterPlaceholderByType(ECharacterPlaceholderType type)
	{
		return placeholders.ContainsKey(type) ? placeholders[type] : null;
	}

	/// <summary>
	/// A placeholder created for an already-registered type replaces the earlier one.
	/// </summary>
	private void OnCharacterPlaceholderCreated(CharacterPlaceholder placeholder)
	{
		if (placeholder == null)
		{
			return;
		}

		if (!placeholders.ContainsKey(placeholder.placeholderType))
		{
			placeholders.Add(placeholder.placeholderType, placeholder);
		}
		else
		{
			placeholders[placeholder.placeholderType] = placeholder;
		}
	}

	private void OnCharacterPlaceholderDestroyed(CharacterPlaceholder placeholder)
	{
		if (placeholder == null)
		{
			return;
		}

		if (placeholders.ContainsKey(placeholder.placeholderType))
		{
			placeholders.Remove(placeholder.placeholderType);
		}
	}

	/// <summary>
	/// Both fade helpers return the fade object's coroutine, or null when there is no battle or no
	/// fade object in the scene.
	/// </summary>
	public static IEnumerator BlackIn(params Character[] characters)
	{
		if (instance == null || instance.battleBlackFade == null)
		{
			return null;
		}

		return instance.battleBlackFade.BlackIn(characters);
	}

	public static IEnumerator BlackOut(params Character[] characters)
	{
		if (instance == null || instance.battleBlackFade == null)
		{
			return null;
		}

		return instance.battleBlackFade.BlackOut(characters);
	}

	public static void RunPassiveEffects(Character target, EPassiveEffectSequence sequence)
	{
		instance.StartCoroutine(instance.RunPassiveEffectsCoroutine(target, sequence));
	}

	private IEnumerator RunPassiveEffectsCoroutine(Character target, EPassiveEffectSequence sequence)
	{
		// The registry values are copied to an array first, so characters added or removed while
		// the coroutine yields do not disturb the loop.
		Character[] chars = characters.Values.ToArray();
		for (int i = 0; i < chars.Length; i++)
		{
			// Waits for the target's passive-effect check against each registered character in
			// turn, so the checks run one after another.
			yield return target.OnCheckPassiveEffects(sequence, chars[i]);
		}
	}

	/// <summary>
	/// Builds a random enemy team from the candidate list; invalid or over-limit candidates are
	/// removed from the list passed in, so the caller's list is changed.
	/// </summary>
	public static TeamInfoTemplate CreateEnemies(List<CharacterId> possibleEnemyIds)
	{
		List<CharacterId> toSpawn = new List<CharacterId>();
		// The number of enemies wanted is drawn here; skipped candidates do not use up this count.
		int enemyCount = Randomx.Range(1, 4);
		for (int spawnIndex = 0; spawnIndex < enemyCount; spawnIndex++)
		{
			if (possibleEnemyIds.Count == 0)
			{
				break;
			}

			int randomIndex;
			CharacterId id = possibleEnemyIds.Random<CharacterId>(out randomIndex);
			// A candidate with a non-positive base id is dropped from the list and the draw is
			// retried without counting it.
			if (id.baseId <= 0)
			{
				possibleEnemyIds.RemoveAt(randomIndex);
				continue;
			}

			CharacterEntity data = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(id.baseId, id.level);
			if (data == null)
			{
				logger.Warning("Can't find " + typeof(CharacterEntity).Name + " for " + id);

				// When the exact level has no entity data, the same base id is tried at level 1
				// before the candidate is dropped.
				id = new CharacterId(id.baseId, 1);
				data = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(id.baseId, id.level);
			}

			if (data == null)
			{
				logger.Error("Can't find " + typeof(CharacterEntity).Name + " for " + id);
				possibleEnemyIds.RemoveAt(randomIndex);
				continue;
			}

			int currentAmount = 0;
			int maxAmount = data.BattleRuleAmountMax;

			// Counts how many of this base id are already chosen, to enforce the entity's maximum
			// per battle.
			for (int i = 0; i < toSpawn.Count; i++)
			{
				if (toSpawn[i].baseId == data.BaseId)
				{
					currentAmount++;
				}
			}

			// Example: wanted 2, candidate A with max 1 drawn twice; the second draw removes A and
			// raises the count to 3, so a second enemy can still be picked. Removal keeps this
			// finite because the list shrinks.
			if (currentAmount >= maxAmount)
			{
				possibleEnemyIds.RemoveAt(randomIndex);
				enemyCount++;
				logger.Info("CreateEnemies: enemy with baseId=" + data.BaseId + " will be skipped from generation queue because limit " + maxAmount + " reached.");
				continue;
			}

			toSpawn.Add(new CharacterId(id.baseId, id.level));
		}

		return new TeamInfoTemplate(toSpawn);
	}

	/// <summary>
	/// Shared three-slot buffer: slot 0 is the boss, slots 1 and 2 take the first two enemy ids; it
	/// is zeroed on each call.
	/// </summary>
	private static int[] TEMP_BOSS_WITH_ENEMIES = new int[3];

	/// <summary>
	/// Example: bossId 7 and enemyIds {3, 5, 9} fill the buffer with 7, 3, 5; the 9 is dropped and
	/// zero slots are skipped, so at most three entries are spawned.
	/// </summary>
	public static TeamInfoTemplate CreateBossWithEnemies(int locationId, int bossId, ECharacterPlaceholderSubtype bossPlaceholderSubtype, int[] enemyIds)
	{
		for (int i = 0; i < TEMP_BOSS_WITH_ENEMIES.Length; i++)
		{
			TEMP_BOSS_WITH_ENEMIES[i] = 0;
		}

		TEMP_BOSS_WITH_ENEMIES[0] = bossId;

		for (int i = 0; i < enemyIds.Length; i++)
		{
			int j = i + 1;
			if (j < TEMP_BOSS_WITH_ENEMIES.Length)
			{
				TEMP_BOSS_WITH_ENEMIES[j] = enemyIds[i];
			}
		}

		List<CharacterIdAndPlaceholder> toSpawn = new List<CharacterIdAndPlaceholder>();

		for (int i = 0; i < TEMP_BOSS_WITH_ENEMIES.Length; i++)
		{
			int baseId = TEMP_BOSS_WITH_ENEMIES[i];
			int level = 1;
			// Any entry whose id equals bossId gets the boss placeholder subtype, including an
			// enemy id that happens to match it.
			ECharacterPlaceholderSubtype subType = (baseId == bossId ? bossPlaceholderSubtype : ECharacterPlaceholderSubtype.UNDEFINED);

			if (baseId > 0)
			{
				CharacterEntity data = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(baseId, level);
				// Every entry is created at level 1; an id with no entity data is logged and left
				// out of the team.
				if (data != null)
				{
					switch (data.SubType)
					{
						case ECharacterSubType.SINLORD:
						case ECharacterSubType.BOSS:
							level = 1;
							break;
					}

					toSpawn.Add(new CharacterIdAndPlaceholder(new CharacterId(baseId, level), subType));
				}
				else
				{
					logger.Error("Can't find " + typeof(CharacterEntity).Name + " for baseId=" + baseId + " and level=" + level);
				}
			}
		}

		if (toSpawn.Count == 0)
		{
			logger.Error("Boss enemies is empty in locationId=" + locationId + "! Wtf?");
		}

		return new TeamInfoTemplate(toSpawn);
	}

	/// <summary>
	/// Picks one chest definition by weight, then rolls each of its items independently; a null or
	/// empty list, or no picked element, gives the empty chest.
	/// </summary>
	public static ChestInfo CreateItems(List<ChestWeightElement> chestElements)
	{
		if (chestElements == null)
		{
			logger.Warning("CreateItems: elements array with " + typeof(ChestWeightElement).Name + " is null");
			return ChestInfo.empty;
		}

		if (chestElements.Count == 0)
		{
			return ChestInfo.empty;
		}

		RandomList<RandomChestWeightElement> sellerItemElements = new RandomList<RandomChestWeightElement>();
		for (int i = 0; i < chestElements.Count; i++)
		{
			ChestWeightElement element = chestElements[i];
			sellerItemElements.Add(new RandomChestWeightElement(element, element.Weight));
		}

		RandomChestWeightElement randomChestElement = sellerItemElements.GetRandom();
		if (randomChestElement.Element == null)
		{
			return ChestInfo.empty;
		}

		ChestInfo result = new ChestInfo(randomChestElement.Element.IsLocked);

		ChestWeightElement chestElement = randomChestElement.Element;
		for (int i = 0; i < chestElement.Items.Length; i++)
		{
			ChestItemElement item = chestElement.Items[i];
			// Each item appears only if its percentage chance succeeds, so a chest can end up with
			// no items.
			bool activate = Randomx.Random100(item.Chance);
			if (activate)
			{
				int itemId = item.ItemId;
				// The upper bound is AmountMax + 1 so that AmountMax can be rolled; a rolled
				// amount of zero adds nothing.
				uint amount = Randomx.Range(item.AmountMin, item.AmountMax + 1);
				if (amount <= 0)
				{
					continue;
				}

				ItemInfo itemInfo = new ItemInfo(itemId, amount);
				result.AddItem(itemInfo);
			}
		}

		return result;
	}

	/// <summary>
	/// Draws shop items by weight without replacement, up to limit entries; a null or empty array
	/// gives the empty shop.
	/// </summary>
	public static ShopInfo CreateShop(ShopItemElement[] shopElements, uint limit)
	{
		if (shopElements == null)
		{
			logger.Warning("CreateShop: elements array with " + typeof(ShopItemElement).Name + " is null");
			return ShopInfo.empty;
		}

		if (shopElements.Length == 0)
		{
			return ShopInfo.empty;
		}

		RandomList<RandomShopItemElement> sellerItemElements = new RandomList<RandomShopItemElement>();
		for (int i = 0; i < shopElements.Length; i++)
		{
			ShopItemElement element = shopElements[i];
			sellerItemElements.Add(new RandomShopItemElement(element, element.Weight));
		}

		ShopInfo result = new ShopInfo();

		for (int i = 0; i < limit; i++)
		{
			RandomShopItemElement randomShopItemElement = sellerItemElements.GetRandomAndRemove();
			ShopItemElement shopItemElement = randomShopItemElement.Element;
			// Stops at the first draw with no element or with a non-positive amount, so the shop
			// may hold fewer than limit items.
			if (shopItemElement == null || shopItemElement.Amount <= 0)
			{
				break;
			}

			ShopItemInfo shopItemInfo = new ShopItemInfo(shopItemElement);
			result.AddItem(shopItemInfo);
		}

		return result;
	}

	/// <summary>
	/// Packs the party with its inventory and the enemies into two team infos, alongside the tile,
	/// rewards override, buffs, quests and global buffs.
	/// </summary>
	public static BattleInfo CreateBattleInfo(int locationId, CharacterInfo[] party, int x, int y, List<CharacterIdAndPlaceholderAndHealth> enemies, OverrideRewardsInfo overrideRewardInfo, ItemInfo[] partyInventory, Dictionary<int, List<BuffInfo>> buffInfos, List<AbstractQuestInfo> questStateInfos, List<IGlobalBuffModifier> globalBuffs)
	{
		return new BattleInfo(locationId, x, y, new TeamInfo(party, partyInventory), new TeamInfo(enemies), overrideRewardInfo, buffInfos, questStateInfos, globalBuffs);
	}
}
