
/*
 * Models one battle ability of a character: checking whether it can be used, choosing its targets,
 * running it, and building its localized tooltip text. Select fills possibleTargets from the
 * ability's target type and permission mask, highlights them through BattleController.Placeholder,
 * and raises onSelected or onError. Use then takes one of those placeholders, zooms the camera,
 * and starts the ability's action scheme on the character. The scheme's completion callback clears
 * the targets and restores the camera. The static half replaces `{a_id=…}` and `{p_id=…}` tokens
 * in a localized description by following an id path down nested action, buff, passive and
 * damage-effect arrays and formatting the element it reaches. Each formatter reuses its own static
 * StringBuilder, so its result has to be turned into a string before that formatter is called
 * again.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System;

using UnityEngine;
using Random = UnityEngine.Random;
using Color = UnityEngine.Color;


/// <summary>
/// Holds the per-battle state of one ability: the owning character, its static definition (entity),
/// a weight, a level, and the targets found by the last Select.
/// </summary>
public class Ability : ITargeting {
	/// <summary>
	/// Raised by Select after targets were found and highlighted.
	/// </summary>
	public Action onSelected;
	/// <summary>
	/// Raised by Deselect after the placeholder highlight is removed.
	/// </summary>
	public Action onDeselected;
	/// <summary>
	/// Raised by Select when no legal target exists, just before it returns NO_AVAILABLE_TARGETS.
	/// </summary>
	public Action onError;

	/// <summary>
	/// Filled by Select through GetTargetsByType. Use only accepts a placeholder that is in this
	/// list. It stays filled until the scheme's completion callback in Use or ClearTargets empties
	/// it.
	/// </summary>
	private List<CharacterPlaceholder> possibleTargets = new List<CharacterPlaceholder>();

	public Ability(Character character, AbilityEntity entity, int weight)
	{
		this.character = character;
		this.entity    = entity;
		this.weight    = weight;
		// Unity's integer Random.Range excludes its upper bound, so level is one of 0 to 4, picked
		// anew for each constructed Ability.
		this.level     = Random.Range(0, 5);
	}

	public Character    character { get; private set; }
	public AbilityEntity entity   { get; private set; }

	public bool isPassive {
		get {
			// A passive ability has no manual targeting; CanSelect and CanUse treat it
			// differently.
			return entity.TargetType == EAbilityTargetType.PASSIVE;
		}
	}

	public int weight { get; private set; }

	public int level { get; private set; }

	public List<CharacterPlaceholder> PossibleTargets {
		get {
			return this.possibleTargets;
		}
	}

	/// <summary>
	/// Returns OK only for a non-passive ability whose rage cost is zero or less, or is covered by
	/// the character's current rage. For example, a cost of 30 with curRage 25 gives
	/// NOT_ENOUGH_RAGE. A passive ability also gets NOT_ENOUGH_RAGE here, because ok requires
	/// !isPassive.
	/// </summary>
	public ETargetingError CanUse()
	{
		var ok = !isPassive && (entity.RageCost <= 0 || character.curRage >= entity.RageCost);
		return ok ? ETargetingError.OK : ETargetingError.NOT_ENOUGH_RAGE;
	}

	/// <summary>
	/// Unlike CanUse, a passive ability passes this check, so it can be selected even though it
	/// can't be used.
	/// </summary>
	public ETargetingError CanSelect()
	{
		if (this.isPassive) {
			return ETargetingError.OK;
		}

		return this.CanUse();
	}

	public ETargetingError Select()
	{
		ECharacterPlaceholderSelection selection;
		// GetTargetsByType clears and refills possibleTargets in place and returns whether any
		// placeholder was added. The selection kind (ALLY, ENEMY, EMPTY) tells the placeholder
		// controller how to show them.
		if (GetTargetsByType(ref this.possibleTargets, entity.TargetPermissionsMask, out selection)) {
			BattleController.Placeholder.Select(this.possibleTargets, selection);

			if (this.onSelected != null) {
				this.onSelected();
			}

			return ETargetingError.OK;
		} else {
			if (this.onError != null) {
				this.onError();
			}

			return ETargetingError.NO_AVAILABLE_TARGETS;
		}
	}

	public void Deselect()
	{
		BattleController.Placeholder.Deselect();

		if (this.onDeselected != null) {
			this.onDeselected();
		}
	}

	/// <summary>
	/// Expects Select to have run first. A null target, or one not in possibleTargets, returns
	/// false and changes nothing.
	/// </summary>
	public bool Use(CharacterPlaceholder target)
	{
		if (target == null) {
			return false;
		}

		if (!possibleTargets.Contains(target)) {
			return false;
		}

		this.Deselect();

		// The whole set of legal targets is taken as placeholder types now, before the completion
		// callback clears possibleTargets, and is handed to the scheme along with the clicked
		// target.
		var availableTargets = this.GetAvailableTargets(this.possibleTargets);

		// May be null, for example for an EMPTY placeholder. It is only passed on to BlackIn and
		// BlackOut.
		var targetCharacter = BattleController.GetCharacterByType(target.placeholderType);

		// The zoom started here is undone by ResetSize in the completion callback, using the same
		// duration.
		BattleCamera.ChangeSize(BattleCamera.ZoomSize, BattleCamera.ZoomDuration);

		// Super abilities get a BlackIn before the scheme and a matching BlackOut on completion,
		// both run as coroutines with the same caster and target.
		if (this.entity.IsSuperAbility) {
			RuntimeController.Coroutine(BattleController.BlackIn(character, targetCharacter));
		}

		character.UseAbility(this);
		character.StopActions();

		// RunScheme gets the scheme name, the caster's and the target's placeholder types, and the
		// available targets. The lambda is the completion callback that undoes this method's
		// setup.
		character.RunScheme(
			this.entity.Name,
			character.placeholder.placeholderType,
			target.placeholderType,
			availableTargets,
			() =>
			{
				// Clearing here means a second Use with the same target fails until Select runs
				// again.
				possibleTargets.Clear();

				character.StopAbility(this);
				character.EndActions();

				BattleCamera.ResetSize(BattleCamera.ZoomDuration);

				if(this.entity.IsSuperAbility) {
					RuntimeController.Coroutine(BattleController.BlackOut(character, targetCharacter));
				}
			}
		);

		return true;
	}

	/// <summary>
	/// Maps the given placeholders to their types in order, skipping null entries. An empty or
	/// all-null list gives an empty result.
	/// </summary>
	public List<ECharacterPlaceholderType> GetAvailableTargets(List<CharacterPlaceholder> possibleTargets)
	{
		List<ECharacterPlaceholderType> result = new List<ECharacterPlaceholderType>();

		for (int i = 0; i < possibleTargets.Count; i++)
		{
			if (possibleTargets[i] == null)
			{
				continue;
			}

			result.Add(possibleTargets[i].placeholderType);
		}

		return result;
	}

	/// <summary>
	/// Starts from the clicked target and, for the *_ALL and ALLY_EXCEPT_SELF target types, adds
	/// every permitted member of the target's team. The team side comes from IsLeft on the target
	/// type. Any other target type returns just the target.
	/// </summary>
	public List<ECharacterPlaceholderType> GetAvailableTargets(ECharacterPlaceholderType target)
	{
		List<ECharacterPlaceholderType> result = new List<ECharacterPlaceholderType> { target };

		ETeamType targetTeamType = target.IsLeft() ? ETeamType.TEAM_LEFT : ETeamType.TEAM_RIGHT;

		switch (entity.TargetType)
		{
			case EAbilityTargetType.ALLY_ALL:
			case EAbilityTargetType.ENEMY_ALL:
				// A null exclude means no member is skipped.
				ExtractAvailableTargets(targetTeamType, entity, null, ref result);
				break;
			case EAbilityTargetType.ALLY_EXCEPT_SELF:
				// The caster is passed as exclude, so its own placeholder is not added by this
				// call.
				ExtractAvailableTargets(targetTeamType, entity, character, ref result);
				break;
		}

		return result;
	}

	/// <summary>
	/// Appends the placeholder type of each member of the given team that passes the permission
	/// mask and is not exclude. result is modified in place.
	/// </summary>
	static void ExtractAvailableTargets(ETeamType teamType, AbilityEntity entity, Character exclude, ref List<ECharacterPlaceholderType> result)
	{
		var team = BattleController.Team.GetTeamByType(teamType);

		for (var i = 0; i < team.members.Count; i++)
		{
			var member = team.members[i];

			if (exclude == null || member != exclude)
			{
				if (TargetPermissions.CheckPermission(member, entity.TargetPermissionsMask))
				{
					var type = member.placeholder.placeholderType;

					// Prevents duplicates, for example the clicked target that the caller already
					// put first in the list.
					if (!result.Contains(type)) {
						result.Add(type);
					}
				}
			}
		}
	}

	public void ClearTargets()
	{
		this.possibleTargets.Clear();
	}

	/// <summary>
	/// Same as the overload below, but also reports whether at least one target was found. Select
	/// uses this to pick between success and NO_AVAILABLE_TARGETS.
	/// </summary>
	private bool GetTargetsByType(ref List<CharacterPlaceholder> targets, int permissionsMask, out ECharacterPlaceholderSelection selection)
	{
		selection = GetTargetsByType(ref targets, permissionsMask);

		return targets.Count > 0;
	}

	/// <summary>
	/// Rebuilds targets from scratch for the ability's target type and returns how the selection
	/// should be shown. An unhandled target type returns NONE with an empty list.
	/// </summary>
	private ECharacterPlaceholderSelection GetTargetsByType(ref List<CharacterPlaceholder> targets, int permissionsMask)
	{
		targets.Clear();

		var myTeam = character.team;
		var enemyTeam = character.enemyTeam;

		switch (entity.TargetType)
		{
			case EAbilityTargetType.SELF:
				
				// SELF can produce an empty list when the caster's own permission check fails.
				if (TargetPermissions.CheckPermission(character, permissionsMask))
				{
					targets.Add(character.placeholder);
				}
				
				return ECharacterPlaceholderSelection.ALLY;

			case EAbilityTargetType.ALLY_ONE:
			// ALLY_ONE and ALLY_ALL pick from the same set here; they differ only in
			// GetAvailableTargets.
			case EAbilityTargetType.ALLY_ALL:

				for (int i = 0; i < myTeam.members.Count; i++)
				{
					var member = myTeam.members[i];

					if (TargetPermissions.CheckPermission(member, permissionsMask))
					{
						targets.Add(member.placeholder);
					}
				}

				return ECharacterPlaceholderSelection.ALLY;

			case EAbilityTargetType.ALLY_EXCEPT_SELF:

				for (int i = 0; i < myTeam.members.Count; i++)
				{
					var member = myTeam.members[i];

					if (member != character && TargetPermissions.CheckPermission(member, permissionsMask))
					{
						targets.Add(member.placeholder);
					}
				}

				return ECharacterPlaceholderSelection.ALLY;

			case EAbilityTargetType.ENEMY_ONE:
			case EAbilityTargetType.ENEMY_ALL:

				// Provocation rule: if any enemy has PROVOCATION, only those enemies are
				// candidates. UNTOUCHABLE enemies are always skipped.
				List<Character> provocators = new List<Character>();

				for (int i = 0; i < enemyTeam.members.Count; i++)
				{
					if (enemyTeam.members [i].HasPassiveEffect (EPassiveEffectType.PROVOCATION))
					{
						provocators.Add (enemyTeam.members [i]);
					}
				}
				// The fallback to all enemies happens only when no enemy has PROVOCATION. With one
				// provoker that is UNTOUCHABLE or fails the mask, the list stays empty even if
				// other enemies are valid, and Select reports NO_AVAILABLE_TARGETS.
				if (provocators.Count > 0)
				{
					for (int i = 0; i < provocators.Count; i++)
					{
						var provocator = provocators [i];

						if (TargetPermissions.CheckPermission (provocator, permissionsMask))
						{
							if (provocator.HasPassiveEffect (EPassiveEffectType.UNTOUCHABLE))
							{
								continue;
							}
							targets.Add (provocator.placeholder);
						}
					}
				}
				else
				{
					for (int i = 0; i < enemyTeam.members.Count; i++)
					{
						var member = enemyTeam.members[i];

						if (TargetPermissions.CheckPermission(member, permissionsMask))
						{
							if (member.HasPassiveEffect (EPassiveEffectType.UNTOUCHABLE))
							{
								continue;
							}
							targets.Add(member.placeholder);
						}
					}
				}

				return ECharacterPlaceholderSelection.ENEMY;

			case EAbilityTargetType.ALLY_EMPTY:

				// Only major placeholder slots count. A slot is free when BattleController has no
				// character for its type.
				for (int i = 0; i < myTeam.placeholders.Count; i++)
				{
					var pl = myTeam.placeholders[i];

					if (pl.placeholderType.IsMajor())
					{
						var character = BattleController.GetCharacterByType(pl.placeholderType);

						if (character == null)
						{
							targets.Add(pl);
						}
					}
				}

				return ECharacterPlaceholderSelection.EMPTY;

			case EAbilityTargetType.ENEMY_EMPTY:

				for (int i = 0; i < enemyTeam.placeholders.Count; i++)
				{
					var pl = enemyTeam.placeholders[i];

					// Enemy slots use the placeholder's own IsEmpty check instead of the
					// BattleController lookup used for allies.
					if (pl.placeholderType.IsMajor() && pl.IsEmpty()) {
						targets.Add(pl);
					}
				}

				return ECharacterPlaceholderSelection.EMPTY;

			default:
				return ECharacterPlaceholderSelection.NONE;
		}
	}


	/// <summary>
	/// Matches a brace token whose key is a_id, p_id or loc_key and whose value is made of letters,
	/// digits, '-' and '/'. Matching ignores case and culture.
	/// </summary>
	static readonly Regex CHARACTER_PARAM_REGEX = new Regex(@"{(([a,p]_id)|(loc_key))=[-0-9A-Za-z\/]{0,}}", RegexOptions.Multiline | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
	/// <summary>
	/// Shared empty defaults, so the short overloads and a null parameters argument still pass
	/// non-null collections down.
	/// </summary>
	static readonly PassiveEffectElement[] EMPTY_PASSIVE_EFFECTS = new PassiveEffectElement[0];
	static readonly Dictionary<ECharacterParam, ModifierFloat> EMPTY_CHARACTER_PARAMS = new Dictionary<ECharacterParam, ModifierFloat>();

	/// <summary>
	/// Builds the tooltip from the entity's description key, its action elements and passive
	/// effects, using the given character's parameters for the computed values.
	/// </summary>
	public static string ToLocalizedDescription(AbilityEntity entity, ICharacter character)
	{
		return CreateLocalizedDescription(entity.AbilityDescriptionLocaleKey,
		                                  entity.Elements,
		                                  entity.PassiveEffects,
		                                  character.parameters);
	}

	public string ToLocalizedDescription()
	{
		return ToLocalizedDescription(entity, character);
	}

	public static string CreateLocalizedDescription(string localeKey, ActionElement[] actionElements)
	{
		return CreateLocalizedDescription(localeKey, actionElements, EMPTY_PASSIVE_EFFECTS, EMPTY_CHARACTER_PARAMS);
	}

	public static string CreateLocalizedDescription(string localeKey, ActionElement[] actionElements, Dictionary<ECharacterParam, ModifierFloat> parameters)
	{
		return CreateLocalizedDescription(localeKey, actionElements, EMPTY_PASSIVE_EFFECTS, parameters);
	}

	public static string CreateLocalizedDescription(string localeKey, ActionElement[] actionElements, PassiveEffectElement[] passiveEffects, Dictionary<ECharacterParam, ModifierFloat> parameters)
	{
		// A null or empty key gives an empty string without a locale lookup.
		if (string.IsNullOrEmpty(localeKey))
		{
			return string.Empty;
		}

		var description = LocaleResources.GetStringByName(localeKey);

		// A null parameters argument is replaced by the empty dictionary, so the damage and heal
		// calculations further down always get a dictionary.
		if (parameters != null)
		{
			description = InjectCharacterParams(description, actionElements, passiveEffects, parameters);
		}
		else
		{
			description = InjectCharacterParams(description, actionElements, passiveEffects, EMPTY_CHARACTER_PARAMS);
		}

		return description;
	}

	/// <summary>
	/// Each token found is replaced in the whole string by its formatted value. A token that
	/// contains neither p_id nor a_id, such as a loc_key token, becomes "UNKNOWN_ID".
	/// </summary>
	static string InjectCharacterParams(string str, ActionElement[] actionElements, PassiveEffectElement[] passiveEffects, Dictionary<ECharacterParam, ModifierFloat> parameters)
	{
		var matches = CHARACTER_PARAM_REGEX.Matches(str);

		foreach (var match in matches)
		{
			var pr = match.ToString();
			var replacer = "UNKNOWN_ID";

			// p_id is tested before a_id, so a token containing both is treated as a passive
			// reference.
			if (pr.Contains("p_id"))
			{
				// The token value is split on '-' into an id path. Each id indexes one level of
				// nesting, and the path is consumed from the front by the Inject methods.
				var ids = LocaleResources.ExtractFromTagIntWithDelimiters(pr, "p_id", "-");

				replacer = InjectPassiveCharacterParam(ids, passiveEffects, parameters);
			}
			else if (pr.Contains("a_id"))
			{
				var ids = LocaleResources.ExtractFromTagIntWithDelimiters(pr, "a_id", "-");

				replacer = InjectActionCharacterParam(ids, actionElements, parameters);
			}

			str = str.Replace(pr, replacer);
		}

		return str;
	}

	/// <summary>
	/// Walks the id path through nested action arrays, removing one id per level from the shared
	/// list. Example for the path 2-0: if element 2 is PARALLEL, the path [0] is applied to its
	/// body_actions, and element 0 there is formatted. An empty path gives "ACTION_EMPTY" and an
	/// out-of-range id gives "ACTION_INVALID".
	/// </summary>
	static string InjectActionCharacterParam(List<int> indexes, ActionElement[] elements, Dictionary<ECharacterParam, ModifierFloat> parameters)
	{
		string param = "ACTION_INVALID";

		if (indexes.Count > 0)
		{
			var index = indexes[0];
			indexes.RemoveAt(0);

			if (index > -1 && index < elements.Length)
			{
				var type = elements[index].type;

				switch (type)
				{
					// Container types like this one have no text of their own. If the path ends at
					// them, param stays "ACTION_INVALID".
					case EActionSchemeType.PARALLEL:
						{
							if (indexes.Count > 0)
							{
								param = InjectActionCharacterParam(indexes, elements[index].body_actions, parameters);
							}
						}
						break;
						
					case EActionSchemeType.RANGE_PROJECTILE:
					case EActionSchemeType.PENETRATION_PROJECTILE:
					case EActionSchemeType.BOOMERANG_PROJECTILE:
						{
							if (indexes.Count > 0)
							{
								param = InjectActionCharacterParam(indexes, elements[index].rangeProjectile_beforeDeathActions, parameters);
							}
						}
						break;
						
					case EActionSchemeType.FOR_AVAILABLE_TARGETS_SYNC:
					case EActionSchemeType.FOR_AVAILABLE_TARGETS_ASYNC:
					case EActionSchemeType.FOR_RANDOM_TARGET:
						{
							if (indexes.Count > 0)
							{
								param = InjectActionCharacterParam(indexes, elements[index].forTargets_actions, parameters);
							}
						}
						break;
						
					case EActionSchemeType.PLAY_ONCE_ANIMATION_AND_WAIT_SYNC:
					case EActionSchemeType.PLAY_ONCE_ANIMATION_AND_WAIT_ASYNC:
						{
							if (indexes.Count > 0)
							{
								param = InjectAnimationEventParam(indexes, elements[index].poawa_animationEvents, parameters);
							}
						}
						break;
						
					case EActionSchemeType.BUFF:
						{
							if (indexes.Count > 0)
							{
								param = InjectBuffCharacterParam(indexes, elements[index].buff_buffs, parameters);
							}
						}
						break;
						
					// The id after a DAMAGE element chooses the list: 0 for damage effects, 1 for
					// kill effects, anything else gives an error text. For example, 1-0-2 on a
					// DAMAGE element 1 formats damage effect 2. With no further id, the damage
					// itself is formatted.
					case EActionSchemeType.DAMAGE:
						{
							if (indexes.Count > 0)
							{
								var subIndex = indexes[0];
								indexes.RemoveAt(0);

								if (subIndex == 0)
								{
									param = InjectDamageEffectParam(indexes, elements[index].damage_damageEffects, parameters);
								}
								else if (subIndex == 1)
								{
									param = InjectDamageEffectParam(indexes, elements[index].damage_killEffects, parameters);
								}
								else
								{
									param = "DAMAGE_ACTION_INVALID_SUB_INDEX";
								}
							}
							else
							{
								param = InjectActionCharacterParam(index, elements, parameters);
							}
						}
						break;

					case EActionSchemeType.DAMAGE_TO_1HP:
						{
							// Unlike DAMAGE, the next id indexes damage_damageEffects directly,
							// with no list-choosing sub-index.
							if (indexes.Count > 0)
							{
								param = InjectDamageEffectParam(indexes, elements[index].damage_damageEffects, parameters);
							}
							else
							{
								param = InjectActionCharacterParam(index, elements, parameters);
							}
						}
						break;
						
					case EActionSchemeType.RANDOM_CHANCE:
						{
							// A longer path descends into the random-chance branch's actions. A
							// path that ends here prints the chance percentage instead.
							if (indexes.Count > 0)
							{
								param = InjectActionCharacterParam(indexes, elements[index].randomChance_actions, parameters);
							}
							else
							{
								param = InjectActionCharacterParam(index, elements, parameters);
							}
						}
						break;
						
					case EActionSchemeType.RANDOM_ACTION:
						{
							if (indexes.Count > 0)
							{
								param = InjectActionCharacterParam(indexes, elements[index].randomAction_actions, parameters);
							}
							else
							{
								param = InjectActionCharacterParam(index, elements, parameters);
							}
						}
						break;
						
					default:
						param = InjectActionCharacterParam(index, elements, parameters);
						break;
				}
			}
		}
		else
		{
			param = "ACTION_EMPTY";
		}

		return param;
	}

	static readonly StringBuilder asb = new StringBuilder();

	/// <summary>
	/// Formats a single action into asb. asb is cleared first, so the string must be taken before
	/// this method runs again. A type without a case here prints its enum name.
	/// </summary>
	static string InjectActionCharacterParam(int index, ActionElement[] elements, Dictionary<ECharacterParam, ModifierFloat> parameters)
	{
		asb.Length = 0;

		var actionType = elements[index].type;

		switch (actionType)
		{
			case EActionSchemeType.RANDOM_CHANCE:

				asb.Colorize("#2DCF31", sb =>
				{
					var action = elements[index];

					sb.Append(action.randomChance_chance);
					sb.Append('%');
				});

				break;

			case EActionSchemeType.DAMAGE:

				var element = elements[index];

				asb.Colorize("#FE541C", sb =>
				{
					// Prints the value computed from the character's parameters, then the formula
					// in parentheses, then the lowercased localized weakness name in that
					// weakness's color.
					sb.Append(DamageHelper.CalculateRelatedDamage(element.damage_weakness, element.damage_damage, element.damage_addAbsoluteDamage, parameters));
					sb.Append(' ');
					sb.Append('(');
					sb.Append(AbstractRelatedParamActionTask.CalculateRelatedDamageFormula(element.damage_weakness, element.damage_damage, element.damage_addAbsoluteDamage, parameters));
					sb.Append(')');
					sb.Append(' ');
					sb.Append(element.damage_weakness.ToLocalizedString(false).ToLowerInvariant().Colorize(GameDictionaries.GetCharacterWeaknessColorByWeakness(element.damage_weakness)));
				});

				break;

			case EActionSchemeType.DAMAGE_TO_1HP:

				element = elements[index];

				asb.Colorize("#FE541C", sb =>
				{
					sb.Append(999);
				});

				break;

			case EActionSchemeType.HEAL:

				element = elements[index];

				// A non-empty heal_heal array means the heal scales with parameters and is shown
				// as the computed value plus its formula. Otherwise the fixed absolute or percent
				// amount is shown.
				if (element.heal_heal.Length > 0)
				{
					asb.Colorize("#2DCF31", sb =>
					{
						sb.Append(DamageHelper.CalculateRelatedParamValue(element.heal_heal, element.heal_addHealType, element.heal_addAbsoluteHeal, element.heal_addRelativeHeal, parameters));
						sb.Append(' ');
						sb.Append('(');
						sb.Append(AbstractRelatedParamActionTask.CalculateRelatedParamValueFormula(element.heal_heal, element.heal_addHealType, element.heal_addAbsoluteHeal, element.heal_addRelativeHeal));
						sb.Append(')');
						asb.Append(' ');
						asb.Append(ECharacterParam.HP.ToLocalizedString());
					});
				}
				else
				{
					switch (element.heal_addHealType)
					{
						case EValueType.ABSOLUTE:
							asb.Colorize("#2DCF31", sb =>
							{
								sb.Append(element.heal_addAbsoluteHeal);
								sb.Append(' ');
								sb.Append(ECharacterParam.HP.ToLocalizedString());
							});
							break;

						case EValueType.PERCENT:
							asb.Colorize("#2DCF31", sb =>
							{
								// The multiplier is stored as a fraction, so 0.5 is shown as 50%
								// followed by the name of the value it multiplies. An EValueType
								// other than ABSOLUTE or PERCENT appends nothing.
								sb.Append(element.heal_addRelativeHeal.MultiplierValue * 100f);
								sb.Append('%');
								sb.Append(' ');
								sb.Append(element.heal_addRelativeHeal.MultiplierType.ToLocalizedString());
							});
							break;
					}
				}

				break;

			case EActionSchemeType.RAGE:

				element = elements[index];

				// Same layout as HEAL, using the rage fields and the localized RAGE name.
				if (element.rage_rage.Length > 0)
				{
					asb.Colorize("#2DCF31", sb =>
					{
						sb.Append(DamageHelper.CalculateRelatedParamValue(element.rage_rage, element.rage_addRageType, element.rage_addAbsoluteRage, element.rage_addRelativeRage, parameters));
						sb.Append(' ');
						sb.Append('(');
						sb.Append(AbstractRelatedParamActionTask.CalculateRelatedParamValueFormula(element.rage_rage, element.rage_addRageType, element.rage_addAbsoluteRage, element.rage_addRelativeRage));
						sb.Append(')');
						asb.Append(' ');
						asb.Append(ECharacterParam.RAGE.ToLocalizedString());
					});
				}
				else
				{
					switch (element.rage_addRageType)
					{
						case EValueType.ABSOLUTE:
							asb.Colorize("#2DCF31", sb =>
							{
								sb.Append(element.rage_addAbsoluteRage);
								sb.Append(' ');
								sb.Append(ECharacterParam.RAGE.ToLocalizedString());
							});
							break;

						case EValueType.PERCENT:
							asb.Colorize("#2DCF31", sb =>
							{
								sb.Append(element.rage_addRelativeRage.MultiplierValue * 100f);
								sb.Append('%');
								sb.Append(' ');
								sb.Append(element.rage_addRelativeRage.MultiplierType.ToLocalizedString());
							});
							break;
					}
				}

				break;

			default:
				asb.Append(actionType);
				break;
		}

		return asb.ToString();
	}

	/// <summary>
	/// Passive counterpart of the action path walker. Only RUN_ACTION_SCHEME passes the rest of the
	/// path on into its scheme elements. Any other type, or a path that ends here, formats the
	/// effect itself.
	/// </summary>
	static string InjectPassiveCharacterParam(List<int> indexes, PassiveEffectElement[] passiveEffects, Dictionary<ECharacterParam, ModifierFloat> parameters)
	{
		string param = "PASSIVE_INVALID";

		if (indexes.Count > 0)
		{
			var index = indexes[0];
			indexes.RemoveAt(0);

			if (index > -1 && index < passiveEffects.Length)
			{
				var effectType = passiveEffects[index].effectType;

				switch (effectType)
				{
					case EPassiveEffectType.RUN_ACTION_SCHEME:
					{
						if (indexes.Count > 0)
						{
							param = InjectActionCharacterParam(indexes, passiveEffects[index].runActionScheme_elements, parameters);
						}
						else
						{
							param = InjectPassiveCharacterParam(index, passiveEffects, parameters, false);
						}
					}
					break;
					default:
						param = InjectPassiveCharacterParam(index, passiveEffects, parameters, false);
						break;
				}
			}
		}
		else
		{
			param = "PASSIVE_EMPTY";
		}

		return param;
	}

	static readonly StringBuilder psb = new StringBuilder();

	/// <summary>
	/// Formats one passive effect into psb. forEffectList only changes how CHANGE_PARAM is shown.
	/// The "with chance" suffix is added as a second colored part for any effect type whose
	/// effectRandom is set.
	/// </summary>
	public static string InjectPassiveCharacterParam(int index, PassiveEffectElement[] passiveEffects, Dictionary<ECharacterParam, ModifierFloat> parameters, bool forEffectList)
	{
		psb.Length = 0;

		var passiveEffectType = passiveEffects[index].effectType;
		switch (passiveEffectType)
		{
			case EPassiveEffectType.CHANGE_HP:
				{
					var element = passiveEffects[index];

					psb.Colorize("#2DCF31", sb =>
					{
						// Only the size of the HP change is printed; the sign is dropped by
						// Math.Abs.
						sb.Append(Math.Abs(element.changeHp_value));
						sb.Append(' ');
						sb.Append(ECharacterParam.HP.ToLocalizedString());
					});
				}
				break;

			case EPassiveEffectType.CHANGE_RAGE:
				{
					var element = passiveEffects[index];

					psb.Colorize("#2DCF31", sb =>
					{
						sb.Append(Math.Abs(element.changeRage_value));
						sb.Append(' ');
						sb.Append(ECharacterParam.RAGE.ToLocalizedString());
					});
				}
				break;

			case EPassiveEffectType.CHANGE_PARAM:
				{
					var element = passiveEffects[index];
					// Values of zero or below use the same color as DAMAGE text. Positive values
					// use the color used for gains.
					var color = element.changeParam_value <= 0 ? "#FE541C" : "#2DCF31";

					psb.Colorize(color, sb =>
					{
						GetChangeParamString(sb, element.changeParam_param, element.changeParam_value, forEffectList);
					});
				}
				break;

			case EPassiveEffectType.REPEAT_ABILITY:
				{
					var element = passiveEffects[index];

					psb.Colorize("#2DCF31", sb =>
					{
						// Looks up the repeated ability by id and prints its localized name. If
						// the repeat is random, its own chance is added after the name.
						sb.Append(GameDictionaries.GetEntityById<int, AbilityEntity>(element.repeatAbility_id).AbilityNameLocaleKey.GetStringByName());

						if (element.repeatAbility_random)
						{
							sb.Append(' ');
							sb.Append("Glossary/Common/WithChance".GetStringByName());
							sb.Append(' ');
							sb.Append(element.repeatAbility_randomChance);
							sb.Append('%');
						}
					});
				}
				break;

			default:
				{
					var element = passiveEffects[index];

					psb.Colorize("#2DCF31", sb =>
					{
						sb.Append(passiveEffectType.ToLocalizedNameString());
					});
				}
				break;
		}

		if (passiveEffects[index].effectRandom)
		{
			psb.Colorize("#2DCF31", sb =>
			{
				sb.Append(' ');
				sb.Append("Glossary/Common/WithChance".GetStringByName());
				sb.Append(' ');
				sb.Append(passiveEffects[index].effectRandomChance);
				sb.Append('%');
			});
		}

		return psb.ToString();
	}

	/// <summary>
	/// For BLOCK_CHANCE and BLOCK_PERCENT outside an effect list, prints only the raw value, plus
	/// '%' if the param is a percent, with no name. Every other case prints the pretty value, an
	/// optional '%', a space and the localized param name.
	/// </summary>
	public static void GetChangeParamString(StringBuilder sb, ECharacterParam param, int value, bool forEffectList)
	{
		switch (param) {
		case ECharacterParam.BLOCK_CHANCE:
		case ECharacterParam.BLOCK_PERCENT:
			if (!forEffectList) {
				sb.Append(value);
				if (param.IsPercent()) {
					sb.Append('%');
				}
				return;
			}
			break;
		}

		sb.Append(value.ToPrettyString());
		if (param.IsPercent())
		{
			sb.Append('%');
		}
		sb.Append(' ');
		sb.Append(param.ToLocalizedString());
	}

	/// <summary>
	/// An animation event can only be a container. The path must continue into the event's actions;
	/// a path that ends here gives "ANIMATION_EVENT_FRAME".
	/// </summary>
	static string InjectAnimationEventParam(List<int> indexes, AnimationEventElement[] animationEvents, Dictionary<ECharacterParam, ModifierFloat> parameters)
	{
		string param = "ANIMATION_EVENT_INVALID";

		if (indexes.Count > 0)
		{
			var index = indexes[0];
			indexes.RemoveAt(0);

			if (indexes.Count > 0)
			{
				if (index > -1 && index < animationEvents.Length)
				{
					return InjectActionCharacterParam(indexes, animationEvents[index].actions, parameters);
				}
			}
			else
			{
				param = "ANIMATION_EVENT_FRAME";
			}
		}
		else
		{
			param = "ANIMATION_EVENT_EMPTY";
		}

		return param;
	}

	static readonly StringBuilder aesb = new StringBuilder();

	/// <summary>
	/// Standalone version that formats into its own csb builder with forEffectList false and
	/// returns the text.
	/// </summary>
	public static string GetChangeParamString(ECharacterParam param, int value)
	{
		csb.Length = 0;

		GetChangeParamString(csb, param, value, false);

		return csb.ToString();
	}

	static readonly StringBuilder csb = new StringBuilder();

	/// <summary>
	/// A longer path selects a passive effect inside the buff, with the rest of the path passed to
	/// the passive walker. A path that ends at the buff describes the whole buff.
	/// </summary>
	static string InjectBuffCharacterParam(List<int> indexes, BuffElement[] buffs, Dictionary<ECharacterParam, ModifierFloat> parameters)
	{
		string param = "BUFF_INVALID";

		if (indexes.Count > 0)
		{
			var index = indexes[0];
			indexes.RemoveAt(0);

			if (indexes.Count > 0)
			{
				if (index > -1 && index < buffs.Length)
				{
					return InjectPassiveCharacterParam(indexes, buffs[index].passiveEffects, parameters);
				}
			}
			else
			{
				return InjectBuffCharacterParam(index, buffs, parameters);
			}
		}
		else
		{
			param = "BUFF_EMPTY";
		}

		return param;
	}

	static readonly StringBuilder bsb = new StringBuilder();

	/// <summary>
	/// Joins every passive effect of the buff with the localized "and", then appends "for" and the
	/// duration. The nested calls write to psb, so the bsb being built here is not touched.
	/// </summary>
	static string InjectBuffCharacterParam(int index, BuffElement[] buffs, Dictionary<ECharacterParam, ModifierFloat> parameters)
	{
		bsb.Length = 0;

		for (int i = 0, l = buffs[index].passiveEffects.Length; i < l; i++)
		{
			bsb.Append(InjectPassiveCharacterParam(i, buffs[index].passiveEffects, parameters, false));

			if (i != l - 1)
			{
				bsb.Append(' ');
				bsb.Append("Glossary/And".GetStringByName());
				bsb.Append(" ");
			}
		}

		bsb.Append(" ");
		bsb.Append("Glossary/For".GetStringByName());
		bsb.Append(" ");
		bsb.Append(buffs[index].duration);
		bsb.Append(" ");

		// The turns word depends on the duration: 1 uses One, 2 to 4 use Some, and any other
		// value, including 0 and 5 or more, uses Many. For example, 3 gives Some and 7 gives Many.
		if (buffs[index].duration == 1)
		{
			bsb.Append("Glossary/Turns/One".GetStringByName());
		}
		else if(buffs[index].duration > 1 && buffs[index].duration < 5)
		{
			bsb.Append("Glossary/Turns/Some".GetStringByName());
		}
		else
		{
			bsb.Append("Glossary/Turns/Many".GetStringByName());
		}

		return bsb.ToString();
	}

	static readonly StringBuilder desb = new StringBuilder();

	/// <summary>
	/// Same path rules as the other walkers. Only RUN_ACTION_SCHEME follows the path into its
	/// scheme elements; other types are formatted directly and ignore any ids left over.
	/// </summary>
	static string InjectDamageEffectParam(List<int> indexes, DamageEffectElement[] elements, Dictionary<ECharacterParam, ModifierFloat> parameters)
	{
		string param = "DAMAGE_EFFECT_INVALID";

		if (indexes.Count > 0)
		{
			var index = indexes[0];
			indexes.RemoveAt(0);

			if (indexes.Count > 0)
			{
				if (index > -1 && index < elements.Length)
				{
					var type = elements[index].type;

					switch (type)
					{
						case EDamageEffect.RUN_ACTION_SCHEME:
							{
								if (indexes.Count > 0)
								{
									param = InjectActionCharacterParam(indexes, elements[index].runActionScheme_elements, parameters);
								}
								else
								{
									param = InjectDamageEffectParam(index, elements, parameters);
								}
							}
							break;

						default:
							param = InjectDamageEffectParam(index, elements, parameters);
							break;
					}
				}
			}
			else
			{
				param = InjectDamageEffectParam(index, elements, parameters);
			}
		}
		else
		{
			param = "DAMAGE_EFFECT_EMPTY";
		}

		return param;
	}

	/// <summary>
	/// Only LIFE_STEAL has a formatted text: its fractional value as a percentage, for example 0.25
	/// shown as 25% with the localized lifesteal word. Other effect types print their enum name.
	/// </summary>
	static string InjectDamageEffectParam(int index, DamageEffectElement[] elements, Dictionary<ECharacterParam, ModifierFloat> parameters)
	{
		string result = "INVALID_DAMAGE_EFFECT";

		var element = elements[index].type;

		switch (element)
		{
			case EDamageEffect.LIFE_STEAL:
				{
					desb.Length = 0;

					desb.Colorize("#2DCF31", sb =>
					{
						sb.Append(elements[index].value * 100f);
						sb.Append('%');
						sb.Append(' ');
						sb.Append("Glossary/Lifesteal".GetStringByName());
					});

					result = desb.ToString();
				}
				break;

			default:
				result = element.ToString();
				break;
		}

		return result;
	}
}
