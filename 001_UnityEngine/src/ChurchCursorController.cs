/*
 * Declares the church cursor controller, adding nothing to
 * AbstractCursorController<AbstractObjectIn>.
 */
using UnityEngine;

public class ChurchCursorController : AbstractCursorController<AbstractObjectIn>
{
}
