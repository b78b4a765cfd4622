/// <summary>
/// Each nested class reports a fixed EDamagerType (passive effect, resurrection or cheat) and
/// returns 0 for both baseId and level. One shared instance of each type is kept in a static
/// readonly field and created once with the class, so all callers get the same object.
/// </summary>
public static class StaticDamagers
{
    public static readonly IDamager PASSIVE_EFFECT = new PassiveEffectDamager();
    public static readonly IDamager RESURRECTION = new ResurrectionDamager();
    public static readonly IDamager CHEAT = new CheatDamager();

    public class PassiveEffectDamager : IDamager
    {
        public EDamagerType damagerType { get { return EDamagerType.PASSIVE_EFFECT; } }
        public int baseId { get { return 0; } }
        public int level { get { return 0; } }
    }

    public class ResurrectionDamager : IDamager
    {
        public EDamagerType damagerType { get { return EDamagerType.RESURRECTION; } }
        public int baseId { get { return 0; } }
        public int level { get { return 0; } }
    }

    public class CheatDamager : IDamager
    {
        public EDamagerType damagerType { get { return EDamagerType.CHEAT; } }
        public int baseId { get { return 0; } }
        public int level { get { return 0; } }
    }
}
