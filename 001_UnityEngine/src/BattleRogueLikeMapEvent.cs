/// <summary>
/// Battle map event that supplies only its title localisation key.
/// </summary>
public class BattleRogueLikeMapEvent : AbstractBattleRogueLikeMapEvent
{
    protected override string titleLocaleKey
    {
        get
        {
            return "RogueLikeEvents/Battle/Name";
        }
    }
}
