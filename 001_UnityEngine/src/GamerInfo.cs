/*
 * Tracks whether a player record exists, when it was created and how much time has been played,
 * persisting these through binary Load and Save after the base fields. Play time grows only when
 * StartSession runs before EndSession; Create resets the total to zero.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

public class GamerInfo : AbstractLoadInfo
{
    [IgnoreDataMember]
    public override int actualVersion
    {
        get
        {
            return 1;
        }
    }

    public bool isCreated
    {
        get;
        private set;
    }
    public DateTime createDate
    {
        get;
        private set;
    }
    public double playingTimeSeconds
    {
        get;
        private set;
    }

    private DateTime startSessionTime;

    public GamerInfo()
    {
    }

    public override void Load(BinaryReader reader)
    {
        base.Load(reader);

        // Fields are read in the same order Save writes them, so changing either side alone breaks
        // reading existing data.
        isCreated = reader.ReadBoolean();
        createDate = reader.ReadDateTime();
        playingTimeSeconds = reader.ReadDouble();

    }

    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write(isCreated);
        writer.Write(createDate);
        writer.Write(playingTimeSeconds);

    }

    public void StartSession()
    {
        this.startSessionTime = DateTime.Now;
    }

    public bool EndSession()
    {
        double subTime = DateTime.Now.Subtract(this.startSessionTime).TotalSeconds;
        // Non-positive spans, such as after the clock moves back, are discarded and reported as
        // false.
        if (subTime > 0.0d)
        {
            this.playingTimeSeconds += subTime;
            return true;
        }
        return false;
    }

    public void Create()
    {
        this.createDate = DateTime.Now;
        this.playingTimeSeconds = 0.0d;

        this.isCreated = true;
    }
}
