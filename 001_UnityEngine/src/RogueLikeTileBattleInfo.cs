/*
 * Holds a battle tile's enemies and optional reward override. Update rebuilds the enemy list from
 * a team template, and Load/Save keep the enemies-then-overrides order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

/// <summary> The battle of a tile: the enemies waiting there (with the damage they took) and the rewards that replace the usual ones. </summary>
public class RogueLikeTileBattleInfo : AbstractLoadInfo
{
	public Action<int, int, CharacterIdAndPlaceholderAndHealth> onEnemyDamaged;

	public RogueLikeTileBattleInfo()
	{
		enemies = new List<CharacterIdAndPlaceholderAndHealth>();
	}

	[IgnoreDataMember]
	public override int actualVersion => 1;

	public List<CharacterIdAndPlaceholderAndHealth> enemies { get; private set; }
	public OverrideRewardsInfo overrideRewards { get; private set; }

	/// <summary>
	/// Assigns a new list rather than clearing the old one, so a list read earlier from enemies
	/// keeps its old entries. Each enemy is built with 0 as its health argument.
	/// </summary>
	public void Update(TeamInfoTemplate template, OverrideRewardsInfo overrideRewards)
	{
		enemies = new List<CharacterIdAndPlaceholderAndHealth>();
		foreach (CharacterIdAndPlaceholder id in template.ids)
		{
			enemies.Add(new CharacterIdAndPlaceholderAndHealth(id, 0));
		}
		this.overrideRewards = overrideRewards;
	}

	public override void Load(BinaryReader reader)
	{
		base.Load(reader);
		enemies = reader.ReadList<CharacterIdAndPlaceholderAndHealth>();
		overrideRewards = reader.ReadSerializable<OverrideRewardsInfo>();
	}

	public override void Save(BinaryWriter writer)
	{
		base.Save(writer);
		writer.Write(enemies);
		writer.Write(overrideRewards);
	}
}
