/*
 * Owns both battle teams and the turn order. Awake registers the two teams and waits for battle
 * initialization before subscribing to the static Character and CharacterPlaceholder events. Those
 * event handlers keep team membership, placeholders and tactics buffs in sync. Setup spawns
 * members into placeholders; each spawn appends to membersOrder and rebuilds the
 * position-to-character index published through onOrderChanged. Next drives turns by calling
 * TryNext until it stops returning REPEAT: it creates rounds, ends the battle on a dead team or a
 * completed round with a flee, and otherwise selects the first member after resorting.
 * OnBattleComplete packs the left team's members and items for BattleController.StopBattle.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleTeamController : MonoBehaviour
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<BattleTeamController>();
    private readonly Team teamLeft = new Team(ETeamType.TEAM_LEFT);
    private readonly Team teamRight = new Team(ETeamType.TEAM_RIGHT);
    /// <summary>
    /// Holds the two teams in left, right order, filled in Awake.
    /// </summary>
    public readonly List<Team> all = new List<Team>();
    /// <summary>
    /// Turn order; the same list is passed to every MemberRound, and Reorder resorts through the
    /// round before rebuilding the index.
    /// </summary>
    private readonly List<MemberOrder> membersOrder = new List<MemberOrder>();
    /// <summary>
    /// Maps each position in membersOrder to its character; rebuilt by ReorderIndexes after every
    /// change.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<int, Character> membersOrderIndex = new System.Collections.Generic.Dictionary<int, Character>();
    /// <summary>
    /// Null until the first Next call, which creates round 1.
    /// </summary>
    private MemberRound memberRound = null;
    public System.Action<Team> onTeamChanged;
    public System.Action<uint> onRoundCompleted;
    public System.Action<System.Collections.Generic.Dictionary<int, Character>> onOrderChanged;
    public System.Action<ETeamType> onTeamFlee;

    public MemberRound round
    {
        get
        {
            return this.memberRound;
        }
    }

    public Team current { get; private set; }

    public System.Collections.Generic.Dictionary<int, Character> OrdersIndex
    {
        get
        {
            return this.membersOrderIndex;
        }
    }

    private void Awake()
    {
        this.all.Add(this.teamLeft);
        this.all.Add(this.teamRight);
        // Event subscription is deferred until the battle is initialized rather than done here in
        // Awake.
        BattleController.RunAfterInitialize(new System.Action(this.OnBattleInitialized));
    }

    private void OnBattleInitialized()
    {
        Character.onCreated += new System.Action<Character>(this.OnCharacterCreated);
        Character.onDestroyed += new System.Action<Character>(this.OnCharacterDestroyed);
        Character.onPlaceholderChanged += new System.Action<Character, CharacterPlaceholder>(this.OnCharacterPlaceholderChanged);
        CharacterPlaceholder.onCreated += new System.Action<CharacterPlaceholder>(this.OnCharacterPlaceholderCreated);
        CharacterPlaceholder.onDestroyed += new System.Action<CharacterPlaceholder>(this.OnCharacterPlaceholderDestroyed);
    }

    private void OnDestroy()
    {
        // Removing freshly built delegates works because C# delegate removal matches by target and
        // method, not by instance.
        Character.onCreated -= new System.Action<Character>(this.OnCharacterCreated);
        Character.onDestroyed -= new System.Action<Character>(this.OnCharacterDestroyed);
        Character.onPlaceholderChanged -= new System.Action<Character, CharacterPlaceholder>(this.OnCharacterPlaceholderChanged);
        CharacterPlaceholder.onCreated -= new System.Action<CharacterPlaceholder>(this.OnCharacterPlaceholderCreated);
        CharacterPlaceholder.onDestroyed -= new System.Action<CharacterPlaceholder>(this.OnCharacterPlaceholderDestroyed);
    }

    public void Setup(BattleInfo battleInfo)
    {
        // Only the left team receives the battle's buffs; the right team is set up with none.
        this.SetupTeam(battleInfo.teamLeft, this.teamLeft, battleInfo.buffInfos);
        this.SetupTeam(battleInfo.teamRight, this.teamRight, null);
    }

    public void SetupTeam(TeamInfo teamInfo, Team team, Dictionary<int, List<BuffInfo>> buffs)
    {
        List<ItemInfo> itemIds = teamInfo.itemIds;
        for (int index = 0; index < itemIds.Count; ++index)
        {
            if (itemIds[index] != null)
            {
                if (!itemIds[index].isEmpty)
                    team.AddItem(
                        new Item(itemIds[index]));
            }
        }
        // Sorts the TeamInfo's member list in place before spawning, so the caller's list order
        // changes too.
        teamInfo.memberIds.Sort(TeamInfo.SortByPlaceholderSubtype);
        for (int i = 0; i < teamInfo.memberIds.Count; ++i)
        {
            CharacterInfo infoAndPlaceholder = teamInfo.memberIds[i].info;
            if (infoAndPlaceholder != null)
            {
                ECharacterPlaceholderSubtype subtype = teamInfo.memberIds[i].placeholderSubtype;
                Character member = this.SpawnMember(infoAndPlaceholder, subtype, team);
                if (member == null)
                {
                    logger.Error("SetupTeam: " + TypeOf<Character>.Name +" not spawned with baseId=" + infoAndPlaceholder.baseId + " and level=" + infoAndPlaceholder.level);
                }
                else
                {
                    // Applied directly after spawning so the tactics buff for the starting
                    // placeholder is in place.
                    OnCharacterPlaceholderChanged(member, member.placeholder);
                    if (buffs != null)
                    {
                        List<BuffInfo> list = null;
                        // Buffs are keyed by baseId, so every member sharing a baseId gets the
                        // same buff list.
                        if (buffs.TryGetValue(member.baseId, out list))
                        {
                            for (int index = 0; index < list.Count; ++index)
                            {
                                BuffInfo info = list[index];
                                Buff buff = new Buff(member, member, info);
                                // Each activation runs as a coroutine owned by this controller,
                                // with the member as both source and target of the buff.
                                StartCoroutine(member.buffManager.Activate(buff));
                            }
                        }
                    }
                }
            }
        }
    }

    public static ECharacterPlaceholderType GetPlaceholderTypeBySubtype(Team team, ECharacterPlaceholderSubtype subtype)
    {
        switch (subtype)
        {
            case ECharacterPlaceholderSubtype.TOP:
                return team.teamType == ETeamType.TEAM_LEFT ? ECharacterPlaceholderType.LEFT_TOP : ECharacterPlaceholderType.RIGHT_TOP;
            case ECharacterPlaceholderSubtype.MIDDLE:
                return team.teamType == ETeamType.TEAM_LEFT ? ECharacterPlaceholderType.LEFT_MIDDLE : ECharacterPlaceholderType.RIGHT_MIDDLE;
            case ECharacterPlaceholderSubtype.BOTTOM:
                return team.teamType == ETeamType.TEAM_LEFT ? ECharacterPlaceholderType.LEFT_BOTTOM : ECharacterPlaceholderType.RIGHT_BOTTOM;
            // Any other subtype, such as RANDOM, falls back to top for the left team and bottom
            // for the right team.
            default:
                return team.teamType == ETeamType.TEAM_LEFT ? ECharacterPlaceholderType.LEFT_TOP : ECharacterPlaceholderType.RIGHT_BOTTOM;
        }
    }
    public Character SpawnMember(CharacterInfo member, ECharacterPlaceholderSubtype placeholderSubtype, Team team)
    {
        CharacterPlaceholder empty = null;
        if (placeholderSubtype == ECharacterPlaceholderSubtype.RANDOM)
            empty = team.GetRandomEmptyPlaceholder();
        else
        {
            ECharacterPlaceholderType typeBySubtype = BattleTeamController.GetPlaceholderTypeBySubtype(team, placeholderSubtype);
            // If the preferred placeholder is taken, any random empty one is used; empty is null
            // only when the team has no free placeholder.
            empty = team.GetEmptyPlaceholder(typeBySubtype) ?? team.GetRandomEmptyPlaceholder();
        }
        if (empty == null)
        {
            logger.Error("SetupTeam: no one empty placeholders in team " + team.teamType + " for memberId=" + member);
            return null;
        }
        return this.SpawnMember(member, team, empty);
    }

    public Character SpawnMember(
        CharacterInfo member,
        Team team,
        CharacterPlaceholder placeholder)
    {
        if (member == null)
        {
            logger.Error("SetupTeam: member is null, why you trying to spawn null?");
            return null;
        }
        if (member.isEmpty)
        {
            logger.Error("SetupTeam: member is empty");
            return null;
        }
        if (placeholder == null)
        {
            logger.Error("SetupTeam: placeholder for memberId=" + member.baseId + " is null");
            return null;
        }
        CharacterEntity characterEntityByBaseIdAndLevel = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(member.baseId, member.level);
        if (characterEntityByBaseIdAndLevel == null)
        {
            logger.Error("SetupTeam: memberEntity is null for memberId=" + member);
            return null;
        }
        GameObject original = Resources.Load<GameObject>(characterEntityByBaseIdAndLevel.PrefabName);
        if (original == null)
        {
            logger.Error("SetupTeam: prefab is null for memberId=" + member + " (" + characterEntityByBaseIdAndLevel.GameDesignName + ")");
            return null;
        }
        // Spawned at the placeholder's position with no rotation.
        GameObject gameObject = UnityEngine.Object.Instantiate(original, placeholder.transform.position, Quaternion.identity);
        Character character = gameObject.GetComponent<Character>();
        if (character == null)
        {
            logger.Error("SetupTeam: script " + TypeOf<Character>.Name + " is null for memberId=" + member + " (" + characterEntityByBaseIdAndLevel.GameDesignName + ")");
            // The instance is destroyed so that a prefab without a Character script leaves nothing
            // in the scene.
            UnityEngine.Object.Destroy(gameObject);
            return null;
        }
        character.Setup(characterEntityByBaseIdAndLevel, member, placeholder, team, this.GetEnemyTeamForType(team.teamType));
        // After setup, the character joins its team and the end of the turn order, then the index
        // is rebuilt and listeners are notified.
        team.AddCharacter(character);
        this.membersOrder.Add(new MemberOrder(character));
        this.ReorderIndexes(this.membersOrder, this.membersOrderIndex);
        if (this.onOrderChanged != null)
            this.onOrderChanged(this.membersOrderIndex);
        return character;
    }

    public Team GetTeamByType(ETeamType teamType)
    {
        switch (teamType)
        {
            case ETeamType.TEAM_LEFT:
                return this.teamLeft;
            case ETeamType.TEAM_RIGHT:
                return this.teamRight;
            default:
                // Only the two known team types are accepted; any other value throws.
                throw new System.Exception("unknown team for teamType " + teamType);
        }
    }

    public Team GetEnemyTeamForType(ETeamType teamType)
    {
        switch (teamType)
        {
            case ETeamType.TEAM_LEFT:
                return this.GetTeamByType(ETeamType.TEAM_RIGHT);
            case ETeamType.TEAM_RIGHT:
                return this.GetTeamByType(ETeamType.TEAM_LEFT);
            default:
                throw new System.Exception("unknown enemy team for teamType " + teamType);
        }
    }

    private void OnCharacterCreated(Character character)
    {
    }

    private void OnCharacterDestroyed(Character character)
    {
        if (character == null)
            return;
        if (character.placeholder != null)
        {
            ECharacterPlaceholderType placeholderType = character.placeholder.placeholderType;
            // The team is chosen by the placeholder's side, not by character.team, and nothing is
            // removed when the placeholder is null.
            if (placeholderType.IsLeft())
                this.teamLeft.RemoveCharacter(character);
            else if (placeholderType.IsRight())
                this.teamRight.RemoveCharacter(character);
        }
        else
            BattleTeamController.logger.Error("OnCharacterDestroyed: character placeholder is null");
        // Only the first entry for this character is removed from the turn order.
        for (int index = 0; index < this.membersOrder.Count; ++index)
        {
            if (this.membersOrder[index].member == character)
            {
                this.membersOrder.RemoveAt(index);
                break;
            }
        }
        this.ReorderIndexes(this.membersOrder, this.membersOrderIndex);
        if (this.onOrderChanged != null)
            this.onOrderChanged(this.membersOrderIndex);
        // Clears the selection only if the destroyed character was the one selected in the current
        // team.
        if (this.current != null)
        {
            if (!(this.current.selected == character))
                return;
            this.current.Select(null);
        }
        else
            logger.Error("OnCharacterDestroyed: current team is null. Wtf?");
    }

    private void OnCharacterPlaceholderChanged(Character character, CharacterPlaceholder placeholder)
    {
        if (character == null)
            return;
        Team team = character.team;
        if (character.team == null)
            return;
        // A null placeholder means the character has left its placeholder, so its tactics buff is
        // removed instead of added.
        if (placeholder != null)
            team.Tactics.AddBuffIfNeed(character, placeholder.placeholderType);
        else
            team.Tactics.RemoveBuffIfNeed(character);
    }

    private void OnCharacterPlaceholderCreated(CharacterPlaceholder placeholder)
    {
        if (placeholder == null)
            return;
        ECharacterPlaceholderType placeholderType = placeholder.placeholderType;
        if (placeholderType.IsLeft())
            this.teamLeft.AddPlaceholder(placeholder);
        else if (placeholderType.IsRight())
            this.teamRight.AddPlaceholder(placeholder);
    }

    private void OnCharacterPlaceholderDestroyed(CharacterPlaceholder placeholder)
    {
        if (placeholder == null)
            return;
        ECharacterPlaceholderType placeholderType = placeholder.placeholderType;
        if (placeholderType.IsLeft())
            this.teamLeft.RemovePlaceholder(placeholder);
        else if (placeholderType.IsRight())
            this.teamRight.RemovePlaceholder(placeholder);
    }

    /// <summary>
    /// Reset is called so every round begins from its initial state.
    /// </summary>
    private MemberRound CreateRound(uint index, List<MemberOrder> orders)
    {
        MemberRound memberRound = new MemberRound(index, orders);
        memberRound.Reset();
        return memberRound;
    }

    public void Reorder()
    {
        // Requires memberRound to exist; TryNext creates it before it calls this.
        this.memberRound.Resort();
        this.ReorderIndexes(this.membersOrder, this.membersOrderIndex);
        if (this.onOrderChanged == null)
            return;
        this.onOrderChanged(this.membersOrderIndex);
    }

    /// <summary>
    /// Keys are positions 0 to Count-1; e.g. orders [A, B] produce {0: A, 1: B}.
    /// </summary>
    private void ReorderIndexes(List<MemberOrder> orders, System.Collections.Generic.Dictionary<int, Character> result)
    {
        result.Clear();
        for (int index = 0; index < orders.Count; ++index)
            result.Add(index, orders[index].member);
    }

    public void Next()
    {
        // Repeats until TryNext returns SUCCESS (a member is selected) or FAILED (the battle
        // ended).
        while (this.TryNext() == BattleTeamController.ENextCharacterResult.REPEAT)
        {
        }
    }

    private BattleTeamController.ENextCharacterResult TryNext()
    {
        if (this.memberRound == null)
        {
            // The first call creates round 1 and raises onRoundCompleted with index 1 at the start
            // of the first round.
            this.memberRound = this.CreateRound(1u, this.membersOrder);
            this.CompleteRound(this.memberRound.index);
        }
        // The dead-team check comes before the round-completion check, so a wiped team ends the
        // battle even mid-round.
        ETeamType? deadTeam = this.memberRound.GetDeadTeam();
        if (deadTeam.HasValue)
        {
            // A dead right team is a victory; a dead left team, or any other value, is a defeat.
            if (deadTeam.Value == ETeamType.TEAM_RIGHT)
                this.OnBattleComplete(EBattleResultType.VICTORY);
            else if (deadTeam.Value == ETeamType.TEAM_LEFT)
                this.OnBattleComplete(EBattleResultType.DEFEAT);
            else
                this.OnBattleComplete(EBattleResultType.DEFEAT);
            return BattleTeamController.ENextCharacterResult.FAILED;
        }
        if (this.memberRound.isCompleted)
        {
            // A flee takes effect only once the round completes, and only if no team is dead by
            // then.
            if (this.memberRound.hasFlee)
            {
                this.OnBattleComplete(EBattleResultType.FLEE);
                return BattleTeamController.ENextCharacterResult.FAILED;
            }
            // Starts the next round with index + 1 and repeats so the new round's first member is
            // picked.
            this.memberRound = this.CreateRound(this.memberRound.index + 1U, this.membersOrder);
            this.CompleteRound(this.memberRound.index);
            return BattleTeamController.ENextCharacterResult.REPEAT;
        }
        // After resorting, the member at position 0 acts; Pass and the buff manager's OnNextMember
        // run before the dead, stun and sleep checks.
        this.Reorder();
        MemberOrder memberOrder = this.membersOrder[0];
        memberOrder.Pass();
        memberOrder.member.buffManager.OnNextMember();
        // Dead, stunned or sleeping members lose their turn: their actions stop and the loop moves
        // on to the next member.
        if (memberOrder.member.isDead)
        {
            memberOrder.member.StopActions();
            memberOrder.member.CheckDeath();
            return BattleTeamController.ENextCharacterResult.REPEAT;
        }
        if (memberOrder.member.HasPassiveEffect(EPassiveEffectType.STUN))
        {
            memberOrder.member.StopActions();
            return BattleTeamController.ENextCharacterResult.REPEAT;
        }
        if (memberOrder.member.HasPassiveEffect(EPassiveEffectType.SLEEP))
        {
            memberOrder.member.StopActions();
            return BattleTeamController.ENextCharacterResult.REPEAT;
        }
        Team team = memberOrder.member.team;
        // On a team change, the old team is deselected, current switches and onTeamChanged fires;
        // for the same team, it is deselected before reselecting.
        if (this.current == null || this.current != team)
        {
            if (current != null)
                current.OnDeselected();
            current = team;
            if (onTeamChanged != null)
                onTeamChanged(current);
        }
        else if (this.current != null)
            this.current.OnDeselected();
        if (this.current != null)
        {
            this.current.Select(memberOrder.member);
            if (!memberOrder.member.HasPassiveEffect(EPassiveEffectType.CURSE_RAGE))
            {
                // Rage gained per turn depends on subtype: hero or monster 1, boss 2, sinlord 3,
                // any other 0; the whole gain is skipped under CURSE_RAGE.
                int rage = 0;
                switch (memberOrder.member.characterSubType)
                {
                    case ECharacterSubType.HERO:
                    case ECharacterSubType.MONSTER:
                        rage = 1;
                        break;
                    case ECharacterSubType.BOSS:
                        rage = 2;
                        break;
                    case ECharacterSubType.SINLORD:
                        rage = 3;
                        break;
                }
                memberOrder.member.ChangeRage(rage);
            }
            this.current.OnSelected();
        }
        return BattleTeamController.ENextCharacterResult.SUCCESS;
    }

    private void CompleteRound(uint index)
    {
        this.teamLeft.Tactics.Reset();
        this.teamRight.Tactics.Reset();
        if (this.onRoundCompleted != null)
            this.onRoundCompleted(index);
        GlobalSoundController.PlaySound("team_turn_new");
    }

    public void Flee(ETeamType teamType)
    {
        // Only the team whose turn it is can flee; the round records the flee and Next continues
        // play until the round completes.
        if (this.current == null || this.current.teamType != teamType)
            return;
        this.memberRound.Flee(teamType);
        this.current.Flee();
        if (this.onTeamFlee != null)
            this.onTeamFlee(this.current.teamType);
        this.Next();
    }

    private void OnBattleComplete(EBattleResultType resultType)
    {
        List<CharacterInfo> characterInfos = new List<CharacterInfo>();
        // Only the left team is reported, and null members and items are skipped.
        for (int index = 0; index < this.teamLeft.members.Count; ++index)
        {
            Character member = this.teamLeft.members[index];
            if (member != null)
                characterInfos.Add(new CharacterInfo(member.baseId, member.level, member.curHealth, member.curRage));
        }
        List<ItemInfo> itemInfos = new List<ItemInfo>();
        for (int index = 0; index < this.teamLeft.items.Count; ++index)
        {
            Item item = this.teamLeft.items[index];
            if (item != null)
                itemInfos.Add(new ItemInfo(item.id, item.amount));
        }
        BattleController.StopBattle(resultType, characterInfos, itemInfos);
    }

    /// <summary>
    /// Result of one TryNext step, used by Next to decide whether to loop.
    /// </summary>
    public enum ENextCharacterResult : byte
    {
        SUCCESS,
        FAILED,
        REPEAT,
    }
}
