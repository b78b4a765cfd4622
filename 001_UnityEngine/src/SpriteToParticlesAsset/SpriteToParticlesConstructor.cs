/*
 * Declares the renderer choice, a parameterless void delegate, and Dynamic or Static sprite modes
 * for sprite-to-particles.
 */
using UnityEngine;
namespace SpriteToParticlesAsset
{
    public enum RenderSystemUsing
    {
        SpriteRenderer,
        ImageRenderer
    }

    public delegate void SimpleEvent();

    public enum SpriteMode
    {
        Dynamic,
        Static
    }
}
