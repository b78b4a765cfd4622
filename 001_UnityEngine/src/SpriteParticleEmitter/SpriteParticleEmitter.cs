/*
 * Declares a parameterless delegate type returning void, used for simple notifications.
 */
using UnityEngine;

namespace SpriteParticleEmitter
{
	public delegate void SimpleEvent();

}
