/*
 * Plays a team's turns automatically. When the team reports a member change, the AI waits about
 * one second of frame time, then picks one currently usable ability at random from the pool,
 * selects it and uses it on a random possible target. OnMemberChanged only stages the member, and
 * OnUpdate takes it over at the start of the next frame. If nothing is usable, no target exists or
 * Use fails, the member's actions are stopped and ended. currentMember is then cleared, so a
 * member acts once per change notification.
 */
using UnityEngine;

public class AIControl : IControl
{
    /// <summary>
    /// Seconds of accumulated Time.deltaTime the AI waits after a member change before it acts.
    /// </summary>
    private float DELAY_BEFORE_ACTION = 1f;
    public EControlType controlType { get { return EControlType.AI; } }
    public Team team { get; private set; }
    private Character currentMember;
    private Character nextMember;
    private float curDelay;
    private readonly RandomList<RandomAbility> possibleAbilities = new RandomList<RandomAbility>();
    
    public AIControl(Team team)
    {
        this.team = team;
        // Subscribes here, and the finalizer removes the same handler.
        this.team.onMemberChanged += OnMemberChanged;
    }

    ~AIControl()
    {
        team.onMemberChanged -= OnMemberChanged;
    }

    public void Activate()
    {
        curDelay = 0;
        if (team.selected != null)
        {
            // Treats the already selected member as a fresh change, so the AI picks up the current
            // turn.
            OnMemberChanged(team.selected);
        }
    }

    public void Deactivate()
    {
        curDelay = 0;
        currentMember = null;
        nextMember = null;
    }

    public void OnUpdate()
    {
        if (nextMember != null)
        {
            currentMember = nextMember;
            nextMember = null;
        }
        // While the member's action runs, the delay does not advance and no new choice is made.
        if (currentMember != null)
            if (currentMember.isActionRunning)
                return;
        // At 60 fps deltaTime is about 0.0167, so curDelay reaches 1 after about 60 frames. The
        // decision runs on the first update after that.
        if (curDelay < DELAY_BEFORE_ACTION)
            curDelay += Time.deltaTime;
        else
        {
            if (currentMember != null)
            {
                // Rebuilt on every decision, so only abilities whose CanUse returns OK right now
                // are candidates, each added with its weight.
                possibleAbilities.Clear();
                for (int index = 0; index < currentMember.abilitiesCount; ++index)
                {
                    Ability ability = currentMember.GetAbilityByIndex(index);
                    ETargetingError error = ability.CanUse();
                    if (error == ETargetingError.OK)
                    {
                        possibleAbilities.Add(new RandomAbility(ability, ability.weight));
                    }
                }
                if (possibleAbilities.Count > 0)
                {
                    Ability ability = possibleAbilities.GetRandom().Value;
                    currentMember.SelectAbility(ability);
                    Ability selectedAbility = currentMember.selectedAbility;
                    if (selectedAbility.PossibleTargets.Count > 0)
                    {
                        // Random.Range with int arguments excludes the upper bound, so the index
                        // falls in [0, Count).
                        CharacterPlaceholder placeholder = selectedAbility.PossibleTargets[UnityEngine.Random.Range(0, selectedAbility.PossibleTargets.Count)];
                        Character target = BattleController.GetCharacterByType(placeholder.placeholderType);
                        bool activated = selectedAbility.Use(placeholder);
                        if (!activated)
                        {
                            currentMember.StopActions();
                            currentMember.EndActions();
                        }
                    }
                    else
                    {
                        currentMember.StopActions();
                        currentMember.EndActions();
                    }
                }
                else
                {
                    currentMember.StopActions();
                    currentMember.EndActions();
                }
                // Cleared so this member won't act again until OnMemberChanged stages another
                // member.
                currentMember = null;
            }
        }
    }

    private void OnMemberChanged(Character member)
    {
        // Staged rather than assigned, so the switch takes effect at the top of the next OnUpdate.
        nextMember = member;
        curDelay = 0;
    }
}
