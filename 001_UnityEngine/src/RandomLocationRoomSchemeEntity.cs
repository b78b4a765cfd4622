/// <summary>
/// Pairs a LocationRoomSchemeEntity with a Weight as a reference-type IRandomItem. The one-argument
/// constructor sets the weight to 100.
/// </summary>
public class RandomLocationRoomSchemeEntity : IRandomItem
{
    public LocationRoomSchemeEntity Entity { get; private set; }
    public int Weight { get; private set; }

    public RandomLocationRoomSchemeEntity(LocationRoomSchemeEntity Entity) : this(Entity, 100)
    {
    }

    public RandomLocationRoomSchemeEntity(LocationRoomSchemeEntity Entity, int Weight)
    {
        this.Entity = Entity;
        this.Weight = Weight;
    }
}
