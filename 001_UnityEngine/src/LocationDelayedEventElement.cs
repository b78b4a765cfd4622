/*
 * Describes a location event that fires after a delay and turns its stored range into a concrete
 * number of turns, either absolute or as a percent of the total.
 */
using System.IO;
using UnityEngine;

public class LocationDelayedEventElement : IBinarySerializable
{
    public LocationDelayedEventElement()
    {
    }

    public ELocationEventType EventType { get; set; }
    public int EventId { get; set; }
    public EValueType ValueType { get; set; }
    public int ValueMin { get; set; }
    public int ValueMax { get; set; }

    /// <summary>
    /// Draws a value between ValueMin and ValueMax through Randomx.Range, treats it as turns or as
    /// a percent of totalTurns, then clamps it to 0..totalTurns. Example: PERCENT with a draw of 25
    /// and totalTurns 10 gives floor(2.5) = 2; ABSOLUTE with a draw of 15 gives 15, clamped to 10.
    /// </summary>
    public int GetRandomTurnsBeforeActivation(int totalTurns)
    {
        int randomValue = Randomx.Range(ValueMin, ValueMax + 1);
        int turnCount = 0;

        // Any ValueType other than these two leaves turnCount at 0.
        switch (ValueType)
        {
            case EValueType.ABSOLUTE:
                turnCount = randomValue;
                break;
            case EValueType.PERCENT:
                float multiplicator = randomValue * 0.01f;
                turnCount = Mathf.FloorToInt(totalTurns * multiplicator);
                break;
        }

        return Mathf.Clamp(turnCount, 0, totalTurns);
    }

    public void Load(BinaryReader reader)
    {
        EventType = (ELocationEventType)reader.ReadByte();
        EventId = reader.ReadInt32();
        ValueType = (EValueType)reader.ReadByte();
        ValueMin = reader.ReadInt32();
        ValueMax = reader.ReadInt32();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write((byte)EventType);
        writer.Write(EventId);
        writer.Write((byte)ValueType);
        writer.Write(ValueMin);
        writer.Write(ValueMax);
    }
}
