/*
 * Holds one quest's id, its status and an ordered list of QuestStateInfo steps. ChangeStatus moves
 * the status forward one step at a time and returns a mask of the data to save. Every step that is
 * added or loaded is wired to OnStateCompleted, so finishing a step that is not the last raises
 * onChanged. Subclasses give the quest type and OnComplete, which pays rewards when the status
 * reaches REWARD_CLAIM.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

public abstract class AbstractQuestInfo:AbstractLoadInfo, IQuestInfo {
    public abstract EQuestType questType { get; }
    [IgnoreDataMember]
    public override int actualVersion {
        get {
            return 1;
        }
    }

    public int questId   { get; private set; }
    public EQuestInfoStatus status     { get; private set; }
    public List<QuestStateInfo> states  { get; private set; }
    /// <summary>
    /// True both after completion and after the reward is claimed.
    /// </summary>
    public bool isCompleted { get { return status == EQuestInfoStatus.COMPLETED || status == EQuestInfoStatus.REWARD_CLAIM; } }

    public Action<int>  onAccepted;
    public Action<int>  onChanged;
    public Action<int> onCompleted;

    protected AbstractQuestInfo() { }

    protected AbstractQuestInfo(int questId) : this() {
        this.questId = questId;
        status = EQuestInfoStatus.SPAWNED;
        states = new List<QuestStateInfo>();
    }

    ~AbstractQuestInfo() {
        for(int i = 0; i < states.Count; i++) {
            var stateInfo = states[i];
            stateInfo.onCompleted -= OnStateCompleted;
        }
    }

    /// <summary>
    /// Field order must match Save: base data, then the id as Int32, the status as one byte, then
    /// the state list.
    /// </summary>
    public override void Load(BinaryReader reader) {
        base.Load(reader);
        questId = reader.ReadInt32();
        status = (EQuestInfoStatus)reader.ReadByte();
        states = reader.ReadList<QuestStateInfo>();

        // Loaded states come with no handlers, so each one is wired here, the same way AddState
        // does it.
        for(int i = 0; i < states.Count; i++) {
            var stateInfo = states[i];
            stateInfo.onCompleted += OnStateCompleted;
        }
    }

    public override void Save(BinaryWriter writer) {
        base.Save(writer);
        writer.Write(questId);
        writer.Write((byte)status);
        writer.Write(states);
    }

    public void AddStates(QuestElement[] elements) {
        for(int i = 0; i < elements.Length; i++) AddState(i, elements[i]);
    }

    public void AddState(int idx, QuestElement element) {
        AddState(new QuestStateInfo(idx, element));
    }

    public void AddState(QuestStateInfo stateInfo) {
        states.Add(stateInfo);
        stateInfo.onCompleted += OnStateCompleted;
    }

    /// <summary>
    /// Steps are done in list order, so this returns the first one not yet completed. It returns
    /// null when all are done or the list is empty.
    /// </summary>
    public QuestStateInfo GetCurrentState() {
        for(int i = 0; i < states.Count; i++) {
            if(!states[i].isCompleted) return states[i];
        }
        return null;
    }

    /// <summary>
    /// Each status can only be entered from the one before it, in the order NONE, SPAWNED,
    /// IN_PROGRESS, COMPLETED, REWARD_CLAIM. Any other request leaves the status unchanged and
    /// returns 0, which means there is nothing to save.
    /// </summary>
    public ELoadInfoMask ChangeStatus(EQuestInfoStatus newStatus) {
        switch(newStatus) {
            case EQuestInfoStatus.SPAWNED: {
                if(status == EQuestInfoStatus.NONE) {
                    status = newStatus;
                    return ELoadInfoMask.LOCATION;
                }
                break;
            }
            case EQuestInfoStatus.IN_PROGRESS: {
                if(status == EQuestInfoStatus.SPAWNED) {
                    status = newStatus;
                    if(onAccepted != null) onAccepted(questId);

                    GamerController.gamer.statsInfo.GLOBAL_QUEST_ACCEPTED.Increment();

                    return ELoadInfoMask.HEROES | ELoadInfoMask.LOCATION | ELoadInfoMask.USER;
                }
                break;
            }
            case EQuestInfoStatus.COMPLETED: {
                if(status == EQuestInfoStatus.IN_PROGRESS) {
                    status = newStatus;
                    if(onCompleted != null) onCompleted(questId);

                    GamerController.gamer.statsInfo.GLOBAL_QUEST_COMPLETED.Increment();

                    return ELoadInfoMask.HEROES | ELoadInfoMask.LOCATION | ELoadInfoMask.USER;
                }
                break;
            }
            case EQuestInfoStatus.REWARD_CLAIM: {
                if(status == EQuestInfoStatus.COMPLETED) {
                    ELoadInfoMask saveMask;
                    // The status becomes REWARD_CLAIM only if the subclass reports success. On
                    // failure it stays COMPLETED and 0 is returned.
                    bool success = OnComplete(out saveMask);
                    if(success) {
                        status = newStatus;
                        return saveMask;
                    }
                }
                break;
            }
        }
        return 0;
    }

    private void OnStateCompleted(QuestStateInfo stateInfo) {
        var idx = states.IndexOf(stateInfo);

        // The last step and unknown states do not raise onChanged. With three states, completing
        // index 0 or 1 fires it, but index 2 does not.
        if(idx < 0 || idx >= states.Count - 1) return;

        if(onChanged != null) onChanged(questId);
    }

    public void OnTurnDone(ERogueLikeTileType tileType) {
        var state = GetCurrentState();
        if(state == null) return;

        // Every turn is counted, and altar tiles also add to their own counter. After that, the
        // ROGUELIKE_WAITING_TURNS handler is notified with this quest and the current step.
        state.IncrementCounter(ERogueLikeCounterType.PASSED_TURNS);
        if(tileType == ERogueLikeTileType.ALTAR) state.IncrementCounter(ERogueLikeCounterType.PASSED_ALTARS);

        QuestHandlers.NotifyHandler(ELocationQuestType.ROGUELIKE_WAITING_TURNS, this, state);
    }

    public abstract bool OnComplete(out ELoadInfoMask saveMask);
}
