/// <summary>
/// Carries a mutable success flag for adding a passive effect. Default construction and the shared
/// dummy both start false.
/// </summary>
public class AddPassiveEffectResult
{
    public static readonly AddPassiveEffectResult dummy = new AddPassiveEffectResult(false);

    public bool result;

    public AddPassiveEffectResult() : this(false) 
    {
    }

    public AddPassiveEffectResult(bool result) 
    {
        this.result = result;
    }
}
