/*
 * One step of a quest. It holds an index, a type, a completed flag and three tallies: general
 * counters keyed by counter type, kills keyed by monster id and kills keyed by race id. Each tally
 * starts empty, and a key is created on its first increment. Complete sets the flag once and
 * notifies onCompleted, which the owning quest subscribes to.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class QuestStateInfo:IBinarySerializable {
    public int stateIdx        { get; private set; }
    public ELocationQuestType stateType   { get; private set; }
    public Dictionary<ERogueLikeCounterType, int> commonCounters  { get; private set; }
    public Dictionary<int, int> killsByMonsterIdCounters { get; private set; }
    public Dictionary<int, int> killsByRaceIdCounters    { get; private set; }
    public bool isCompleted   { get; private set; }

    public Action<QuestStateInfo> onCompleted;

    /// <summary>
    /// Used before Load, and leaves the dictionaries null until Load fills them.
    /// </summary>
    public QuestStateInfo() { }

    public QuestStateInfo(int stateIdx, QuestElement element) {
        this.stateIdx = stateIdx;
        stateType = element.questType;

        commonCounters = new Dictionary<ERogueLikeCounterType, int>();
        killsByMonsterIdCounters = new Dictionary<int, int>();
        killsByRaceIdCounters = new Dictionary<int, int>();

        isCompleted = false;
    }

    /// <summary>
    /// Reads the fields in the same order that Save writes them; the type takes one byte.
    /// </summary>
    public void Load(BinaryReader reader) {
        stateIdx = reader.ReadInt32();
        stateType = (ELocationQuestType)reader.ReadByte();
        commonCounters = reader.ReadDict<ERogueLikeCounterType, int>();
        killsByMonsterIdCounters = reader.ReadDict<int, int>();
        killsByRaceIdCounters = reader.ReadDict<int, int>();
        isCompleted = reader.ReadBoolean();
    }

    public void Save(BinaryWriter writer) {
        writer.Write(stateIdx);
        writer.Write((byte)stateType);
        writer.Write(commonCounters);
        writer.Write(killsByMonsterIdCounters);
        writer.Write(killsByRaceIdCounters);
        writer.Write(isCompleted);
    }

    public int GetCounter(ERogueLikeCounterType counterType) { return GetCounter(commonCounters, counterType); }
    public void IncrementCounter(ERogueLikeCounterType counterType) { Increment(commonCounters, counterType); }

    public int GetKillsByMonsterId(int monsterId) { return GetCounter(killsByMonsterIdCounters, monsterId); }
    public void IncrementKillsByMonsterId(int monsterId) { Increment(killsByMonsterIdCounters, monsterId); }

    public int GetKillsByRaceId(int raceId) { return GetCounter(killsByRaceIdCounters, raceId); }
    public void IncrementKillsByRaceId(int raceId) { Increment(killsByRaceIdCounters, raceId); }

    /// <summary>
    /// The first increment stores 1 and each later one adds one, so three calls leave 3.
    /// </summary>
    private void Increment<T>(Dictionary<T, int> dict, T value) {
        if(!dict.ContainsKey(value)) dict.Add(value, 1);
        else dict[value]++;
    }

    /// <summary>
    /// A missing key reads as 0 instead of throwing.
    /// </summary>
    private int GetCounter<T>(Dictionary<T, int> dict, T value) {
        return dict.ContainsKey(value) ? dict[value] : 0;
    }

    /// <summary>
    /// Raises onCompleted whether or not the step is completed; Complete calls it only on the first
    /// completion.
    /// </summary>
    public void OnChanged() {
        if(onCompleted != null) onCompleted(this);
    }

    public void Complete() {
        // Repeat calls return early, so listeners are notified only once.
        if(isCompleted) return;
        isCompleted = true;

        OnChanged();
    }
}
