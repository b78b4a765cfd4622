/*
 * Binary format shared by save files and records. Each writer method must be mirrored exactly by
 * its reader, because nothing in the stream marks types. Item encoding for all collections goes
 * through WriteItem and ReadItem, which choose by the static type T, not the runtime object.
 * Serializable items are created with Activator.CreateInstance allowing non-public constructors,
 * then filled by Load. An unsupported item type throws NotSupportedException in either direction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes the collections and values of the save files and binary dictionaries.
/// Items: numbers, bool and string as BinaryWriter writes them, enums as Int64, IBinarySerializable as a presence flag then
/// its own Save, Vector2i, Color, DateTime. A collection is its count (-1 for null) then its items.
/// </summary>
public static class BinaryExtensions
{
	#region Values

	public static void Write(this BinaryWriter writer, IBinarySerializable value)
	{
		// The presence flag lets null round-trip: ReadSerializable returns default when it reads
		// false.
		writer.Write(value != null);
		if (value != null)
		{
			value.Save(writer);
		}
	}

	public static void WriteSerializable(this BinaryWriter writer, IBinarySerializable value)
	{
		writer.Write(value);
	}

	public static T ReadSerializable<T>(this BinaryReader reader) where T : IBinarySerializable
	{
		if (!reader.ReadBoolean())
		{
			return default(T);
		}
		// The true argument allows a private or protected parameterless constructor. T must have
		// one, or creation throws.
		object value = Activator.CreateInstance(typeof(T), true);
		((IBinarySerializable)value).Load(reader);
		return (T)value;
	}

	public static T ReadValue<T>(this BinaryReader reader) where T : IBinarySerializable
	{
		return reader.ReadSerializable<T>();
	}

	public static void Write(this BinaryWriter writer, DateTime value)
	{
		writer.Write(value.ToBinary());
	}

	public static DateTime ReadDateTime(this BinaryReader reader)
	{
		return DateTime.FromBinary(reader.ReadInt64());
	}

	public static void Write(this BinaryWriter writer, Color value)
	{
		writer.Write(value.r);
		writer.Write(value.g);
		writer.Write(value.b);
		writer.Write(value.a);
	}

	public static Color ReadColor(this BinaryReader reader)
	{
		return new Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}

	public static void Write(this BinaryWriter writer, Vector2i value)
	{
		writer.Write(value.x);
		writer.Write(value.y);
	}

	public static Vector2i ReadVector2i(this BinaryReader reader)
	{
		return new Vector2i(reader.ReadInt32(), reader.ReadInt32());
	}

	#endregion

	#region Collections

	public static void Write<T>(this BinaryWriter writer, T[] array)
	{
		// A null array writes count -1 and no items, which ReadArray turns back into null. An
		// empty array writes 0 and reads back as an empty array.
		WriteItems(writer, array, array == null ? -1 : array.Length, null);
	}

	public static T[] ReadArray<T>(this BinaryReader reader)
	{
		int count = reader.ReadInt32();
		if (count < 0)
		{
			return null;
		}
		T[] array = new T[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = ReadItem<T>(reader);
		}
		return array;
	}

	/// <summary> A list; writeItem replaces the default item writing when given. </summary>
	public static void Write<T>(this BinaryWriter writer, List<T> list, Action<BinaryWriter, T> writeItem = null)
	{
		WriteItems(writer, list, list == null ? -1 : list.Count, writeItem);
	}

	/// <summary> A list; readItem replaces the default item reading when given. </summary>
	public static List<T> ReadList<T>(this BinaryReader reader, Func<BinaryReader, T> readItem = null)
	{
		int count = reader.ReadInt32();
		if (count < 0)
		{
			return null;
		}
		List<T> list = new List<T>(count);
		for (int i = 0; i < count; i++)
		{
			// A custom readItem must read exactly what the matching writeItem wrote, or every
			// later value shifts.
			list.Add(readItem != null ? readItem(reader) : ReadItem<T>(reader));
		}
		return list;
	}

	public static void Write<T>(this BinaryWriter writer, HashSet<T> set)
	{
		WriteItems(writer, set, set == null ? -1 : set.Count, null);
	}

	public static HashSet<T> ReadHashSet<T>(this BinaryReader reader)
	{
		// A set uses the list format, so a written set can also be read as a list, and a written
		// list read as a set loses its duplicates.
		List<T> list = reader.ReadList<T>();
		return list == null ? null : new HashSet<T>(list);
	}

	public static void Write<TKey, TValue>(this BinaryWriter writer, Dictionary<TKey, TValue> dict)
	{
		// Keys and values alternate after the count. ReadDict assigns through the indexer, so a
		// repeated key keeps its last value instead of throwing.
		writer.Write(dict == null ? -1 : dict.Count);
		if (dict != null)
		{
			foreach (KeyValuePair<TKey, TValue> pair in dict)
			{
				WriteItem(writer, pair.Key);
				WriteItem(writer, pair.Value);
			}
		}
	}

	public static Dictionary<TKey, TValue> ReadDict<TKey, TValue>(this BinaryReader reader)
	{
		int count = reader.ReadInt32();
		if (count < 0)
		{
			return null;
		}
		Dictionary<TKey, TValue> dict = new Dictionary<TKey, TValue>(count);
		for (int i = 0; i < count; i++)
		{
			TKey key = ReadItem<TKey>(reader);
			dict[key] = ReadItem<TValue>(reader);
		}
		return dict;
	}

	public static void Write<T>(this BinaryWriter writer, T[,] array)
	{
		// Unlike the one-dimensional collections, a 2D array marks null with a bool flag rather
		// than count -1, then writes both dimension lengths.
		writer.Write(array != null);
		if (array != null)
		{
			writer.Write(array.GetLength(0));
			writer.Write(array.GetLength(1));
			// foreach walks a 2D array with the last index changing fastest, which matches
			// ReadArray2D's x-outer, y-inner loops.
			foreach (T item in array)
			{
				WriteItem(writer, item);
			}
		}
	}

	public static T[,] ReadArray2D<T>(this BinaryReader reader)
	{
		if (!reader.ReadBoolean())
		{
			return null;
		}
		// C# evaluates arguments left to right, so the first ReadInt32 becomes the first
		// dimension, in the order it was written.
		T[,] array = new T[reader.ReadInt32(), reader.ReadInt32()];
		for (int x = 0; x < array.GetLength(0); x++)
		{
			for (int y = 0; y < array.GetLength(1); y++)
			{
				array[x, y] = ReadItem<T>(reader);
			}
		}
		return array;
	}

	#endregion

	#region Items

	private static void WriteItems<T>(BinaryWriter writer, IEnumerable<T> items, int count, Action<BinaryWriter, T> writeItem)
	{
		// The count is passed in separately because IEnumerable has none. For null, -1 is written
		// and the item loop is skipped.
		writer.Write(count);
		if (items != null)
		{
			foreach (T item in items)
			{
				if (writeItem != null)
				{
					writeItem(writer, item);
				}
				else
				{
					WriteItem(writer, item);
				}
			}
		}
	}

	private static void WriteItem<T>(BinaryWriter writer, T item)
	{
		Type type = typeof(T);
		object value = item;
		// Enums are checked before the type-code switch because GetTypeCode reports an enum's
		// underlying type. They are always written as Int64, whatever that underlying type is.
		if (type.IsEnum)
		{
			writer.Write(Convert.ToInt64(value));
			return;
		}
		switch (Type.GetTypeCode(type))
		{
			case TypeCode.Boolean: writer.Write((bool)value); return;
			case TypeCode.Byte: writer.Write((byte)value); return;
			case TypeCode.Int16: writer.Write((short)value); return;
			case TypeCode.Int32: writer.Write((int)value); return;
			case TypeCode.UInt32: writer.Write((uint)value); return;
			case TypeCode.Int64: writer.Write((long)value); return;
			case TypeCode.Single: writer.Write((float)value); return;
			case TypeCode.Double: writer.Write((double)value); return;
			// A null string is written as an empty one, so it does not read back as null.
			case TypeCode.String: writer.Write((string)value ?? string.Empty); return;
			case TypeCode.DateTime: writer.Write((DateTime)value); return;
		}
		// Types outside the switch are matched on the boxed value. A null item matches neither
		// struct check and falls to the serializable test on the static type.
		if (value is Vector2i)
		{
			writer.Write((Vector2i)value);
		}
		else if (value is Color)
		{
			writer.Write((Color)value);
		}
		else if (typeof(IBinarySerializable).IsAssignableFrom(type))
		{
			writer.Write((IBinarySerializable)value);
		}
		else
		{
			// Types without a case, such as char, decimal, sbyte, ushort or ulong, end here.
			throw new NotSupportedException("BinaryExtensions: can't write " + type);
		}
	}

	private static T ReadItem<T>(BinaryReader reader)
	{
		Type type = typeof(T);
		if (type.IsEnum)
		{
			return (T)Enum.ToObject(type, reader.ReadInt64());
		}
		object value;
		switch (Type.GetTypeCode(type))
		{
			case TypeCode.Boolean: value = reader.ReadBoolean(); break;
			case TypeCode.Byte: value = reader.ReadByte(); break;
			case TypeCode.Int16: value = reader.ReadInt16(); break;
			case TypeCode.Int32: value = reader.ReadInt32(); break;
			case TypeCode.UInt32: value = reader.ReadUInt32(); break;
			case TypeCode.Int64: value = reader.ReadInt64(); break;
			case TypeCode.Single: value = reader.ReadSingle(); break;
			case TypeCode.Double: value = reader.ReadDouble(); break;
			case TypeCode.String: value = reader.ReadString(); break;
			case TypeCode.DateTime: value = reader.ReadDateTime(); break;
			default:
				if (type == typeof(Vector2i))
				{
					value = reader.ReadVector2i();
				}
				else if (type == typeof(Color))
				{
					value = reader.ReadColor();
				}
				else if (typeof(IBinarySerializable).IsAssignableFrom(type))
				{
					// Reads the presence flag that Write(IBinarySerializable) puts before each
					// object.
					if (!reader.ReadBoolean())
					{
						return default(T);
					}
					value = Activator.CreateInstance(type, true);
					((IBinarySerializable)value).Load(reader);
				}
				else
				{
					throw new NotSupportedException("BinaryExtensions: can't read " + type);
				}
				break;
		}
		return (T)value;
	}

	#endregion
}
