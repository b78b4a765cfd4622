using System.IO;
using UnityEngine;

/// <summary> An enemy waiting on a map tile: who, where, and the part of its health already lost (0..1). </summary>
public struct CharacterIdAndPlaceholderAndHealth : IBinarySerializable
{
	public CharacterId id;
	public ECharacterPlaceholderSubtype placeholderSubtype;
	public float damaged;

	public CharacterIdAndPlaceholderAndHealth(CharacterIdAndPlaceholder idAndPlaceholder, float damaged)
	{
		this.id = idAndPlaceholder.id;
		this.placeholderSubtype = idAndPlaceholder.placeholderSubtype;
		this.damaged = Mathf.Clamp01(damaged);
	}

	public int baseId { get { return id.baseId; } }
	public int level { get { return id.level; } }

	/// <summary> The health left of maxHp: a damaged enemy keeps at least 1 until it is fully damaged. </summary>
	public int CalculateHp(int maxHp)
	{
		return Mathf.CeilToInt(maxHp * (1f - damaged));
	}

	public void Load(BinaryReader reader)
	{
		id = new CharacterId(reader.ReadInt32(), reader.ReadInt32());
		placeholderSubtype = (ECharacterPlaceholderSubtype)reader.ReadByte();
		damaged = reader.ReadSingle();
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write(id.baseId);
		writer.Write(id.level);
		writer.Write((byte)placeholderSubtype);
		writer.Write(damaged);
	}
}
