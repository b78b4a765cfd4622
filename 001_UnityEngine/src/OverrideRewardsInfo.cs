/*
 * Extends RewardsInfo with an overrideItems flag, written as one bool after the base item list.
 * Load reads it back in that order, and the parameterless constructor leaves it false.
 */
using System.IO;
using System.Collections.Generic;

public class OverrideRewardsInfo : RewardsInfo {
    public OverrideRewardsInfo() {
    }

    public OverrideRewardsInfo(bool overrideItems, List<ItemInfo> items) : base(items) {
        this.overrideItems = overrideItems;
    }

    public bool overrideItems { get; private set; }

    public override void Load(BinaryReader reader) {
        base.Load(reader);
        this.overrideItems = reader.ReadBoolean();
    }

    public override void Save(BinaryWriter writer) {
        base.Save(writer);

        writer.Write(this.overrideItems);
    }
}
