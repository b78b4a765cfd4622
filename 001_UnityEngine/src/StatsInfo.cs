/*
 * Holds the gamer's statistics as long counters, some single and some keyed by an enum, in public
 * fields so they serialize with the object. Keyed counters create a zero counter the first time a
 * key is read, so callers can increment any key without checking. Default zeroes the single
 * counters and empties the keyed ones.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary> The gamer's statistics counters (saved as JSON). </summary>
public class StatsInfo : AbstractLoadInfo
{
	public class Counter
	{
		public long value;

		public void Increment()
		{
			value++;
		}
	}

	// Counters by key; a key not met yet gets its counter on first use.
	public class Counters<TKey> : Dictionary<TKey, Counter>
	{
		/// <summary>
		/// Hides the dictionary indexer with a getter only. Code that holds the object as a plain
		/// Dictionary still uses the base indexer, which throws on a missing key.
		/// </summary>
		public new Counter this[TKey key]
		{
			get
			{
				Counter counter;
				if (!TryGetValue(key, out counter))
				{
					counter = new Counter();
					Add(key, counter);
				}
				return counter;
			}
		}
	}

	[IgnoreDataMember]
	public override int actualVersion { get { return 1; } }

	public Counters<EGlobalStateType> STATES_ACTIVATED = new Counters<EGlobalStateType>();
	public Counters<ERogueLikeTileType> ROGUE_LIKE_TYPES_OPENED = new Counters<ERogueLikeTileType>();
	public Counters<ERogueLikeTileType> ROGUE_LIKE_TYPES_VISITED = new Counters<ERogueLikeTileType>();
	public Counter ROGUE_LIKE_ABILITIES_USED = new Counter();
	public Counter BATTLE_ITEM_USED = new Counter();
	public Counter GLOBAL_QUEST_ACCEPTED = new Counter();
	public Counter GLOBAL_QUEST_COMPLETED = new Counter();
	public Counters<ECustomTriggerType> CUSTOM_TRIGGERS_CHANGED = new Counters<ECustomTriggerType>();
	public Counter ROGUE_LIKE_SINMETER_CHANGES = new Counter();
	public Counter CHARACTER_DEATHS = new Counter();

	/// <summary>
	/// Keeps the same counter instances, so references held elsewhere stay valid and see the zeroed
	/// values.
	/// </summary>
	public void Default()
	{
		STATES_ACTIVATED.Clear();
		ROGUE_LIKE_TYPES_OPENED.Clear();
		ROGUE_LIKE_TYPES_VISITED.Clear();
		ROGUE_LIKE_ABILITIES_USED.value = 0;
		BATTLE_ITEM_USED.value = 0;
		GLOBAL_QUEST_ACCEPTED.value = 0;
		GLOBAL_QUEST_COMPLETED.value = 0;
		CUSTOM_TRIGGERS_CHANGED.Clear();
		ROGUE_LIKE_SINMETER_CHANGES.value = 0;
		CHARACTER_DEATHS.value = 0;
	}
}
