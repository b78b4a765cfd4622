/*
 * Base type for components that reapply a shared global color scheme through Apply.
 */
using UnityEngine;

public abstract class AbstractColorObject: MonoBehaviour
{
    public abstract void Apply();
}
