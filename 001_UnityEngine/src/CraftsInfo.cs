/*
 * Keeps a saved set of known craft ids. Load and Save handle the base data first and the set
 * second, so the two methods must stay in the same order. AddKnownCraft fires onKnownCraftAdded
 * after every add, even when the id was already in the set.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;

public class CraftsInfo : AbstractLoadInfo
{
    public HashSet<Int32> knownCraftIds;
    /// <summary>
    /// Left out of data-contract serialization, so subscribers are never stored.
    /// </summary>
    [IgnoreDataMember]
    public Action<Int32> onKnownCraftAdded;

    public CraftsInfo()
    {
        this.knownCraftIds = new HashSet<Int32>();
    }

    [IgnoreDataMember]
    public override Int32 actualVersion
    {
        get
        {
            return 1;
        }
    }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);
        this.knownCraftIds = reader.ReadHashSet<Int32>();
    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);
        writer.Write(this.knownCraftIds);
    }

    public void Default()
    {
    }

    public Boolean IsCraftKnown(Int32 craftId)
    {
        return this.knownCraftIds.Contains(craftId);
    }

    public void AddKnownCraft(Int32 craftId)
    {
        this.knownCraftIds.Add(craftId);

        if (this.onKnownCraftAdded != null)
        {
            this.onKnownCraftAdded(craftId);
        }
    }
}
