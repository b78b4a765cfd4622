/// <summary>
/// Passes cursor hover enter, stay and exit over characters to Character's static hover callbacks
/// after the base handling, skipping any callback with no handler attached.
/// </summary>
public class BattleCursorController : AbstractCursorController<Character>
{
    protected override void OnHoverEnter(Character t)
    {
        base.OnHoverEnter(t);
        if (Character.onHoverEnter == null)
            return;
        Character.onHoverEnter(t);
    }

    protected override void OnHoverStay(Character t)
    {
        base.OnHoverStay(t);
        if (Character.onHoverStay == null)
            return;
        Character.onHoverStay(t);
    }

    protected override void OnHoverExit(Character t)
    {
        base.OnHoverExit(t);
        if (Character.onHoverExit == null)
            return;
        Character.onHoverExit(t);
    }
}
