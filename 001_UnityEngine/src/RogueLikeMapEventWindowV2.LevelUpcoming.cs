/*
 * Runs the current event state's dissolve on the window's UIDissolve effects, then calls the
 * callback. With no current state, the callback is called without waiting. Stopping the effect
 * resets each non-null effect's location to 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Coffee.UIExtensions;

public partial class RogueLikeMapEventWindowV2
{
	public void RunDissolveEffect(float duration, Action callback)
	{
		StopDissolveEffect();
		dissolveEffectCoroutine = StartCoroutine(DissolveEffectCoroutine(duration, callback));
	}

	public void StopDissolveEffect()
	{
		if (dissolveEffectCoroutine != null)
		{
			StopCoroutine(dissolveEffectCoroutine);
			dissolveEffectCoroutine = null;
		}

		for (int i = 0; i < dissolveEffects.Count; i++)
		{
			var dissolveEffect = dissolveEffects[i];
			if (dissolveEffect == null)
				continue;

			dissolveEffect.location = 0f;
		}
	}

	private IEnumerator DissolveEffectCoroutine(float duration, Action callback)
	{
		if (currentState != null)
			yield return currentState.Dissolve(dissolveEffects, duration);

		dissolveEffectCoroutine = null;

		if (callback != null)
			callback();
	}
}
