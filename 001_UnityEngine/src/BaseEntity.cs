/*
 * Root of the entity types: an int Id and a design name come first in every derived record.
 * Subclasses extend the virtual Load and Save by calling the base first.
 */
using System;
using System.IO;

[System.Serializable]
public class BaseEntity : IDictionaryEntity<int>, ICloneable, IBinarySerializable
{
    public int Id { get; set; }

    public string GameDesignName { get; set; }

    public BaseEntity()
    {
        GameDesignName = string.Empty;
    }

    public virtual void Load(BinaryReader reader)
    {
        Id = reader.ReadInt32();
        GameDesignName = reader.ReadString();
    }

    public virtual void Save(BinaryWriter writer)
    {
        writer.Write(Id);
        writer.Write(GameDesignName);
    }

    /// <summary>
    /// MemberwiseClone is shallow, so arrays and nested objects in derived entities stay shared
    /// between the clone and the original.
    /// </summary>
    public object Clone()
    {
        return MemberwiseClone();
    }
}
