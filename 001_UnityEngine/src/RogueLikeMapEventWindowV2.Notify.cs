/*
 * Plays the event-result notice. After a short wait, the result layout squeezes horizontally to
 * zero width, the label switches to the new locale key and the event state's canvas is hidden. The
 * layout then widens back, and the callback runs after two more seconds. isAnimationPlaying is
 * true for the whole sequence.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class RogueLikeMapEventWindowV2
{
	public bool isAnimationPlaying => notifyCoroutine != null;

	private void StopNotifyEffect()
	{
		if (notifyCoroutine != null)
		{
			StopCoroutine(notifyCoroutine);
			notifyCoroutine = null;
		}

		if (eventResultLabel != null)
			eventResultLabel.LocaleKey = string.Empty;
	}

	public void RunNotify(string localeKey, Action callback)
	{
		StopNotifyEffect();
		// The sequence is a 0.1 s wait, two squeeze halves of 0.15 s each, then a 2 s hold: about
		// 2.4 s before the callback.
		notifyCoroutine = StartCoroutine(NotifyCoroutine(0.1f, 2f, DELAYED_SHOW_TIME, localeKey, callback));
	}

	private IEnumerator NotifyCoroutine(float beforeDelay, float afterDelay, float swapDuration, string localeKey, Action callback)
	{
		yield return new WaitForSeconds(beforeDelay);

		Vector2 prevScale = eventResultLayout.localScale;

		yield return SwapCoroutine(eventResultLayout, swapDuration, new Vector2(0f, prevScale.y));

		eventResultLabel.LocaleKey = localeKey;
		currentState.visibleCanvas = false;

		yield return SwapCoroutine(eventResultLayout, swapDuration, prevScale);

		yield return new WaitForSeconds(afterDelay);

		notifyCoroutine = null;
		if (callback != null)
			callback();
	}

	private IEnumerator SwapCoroutine(Transform tr, float duration, Vector2 destScale)
	{
		float curTime = 0f;
		Vector2 srcScale = tr.localScale;

		while (true)
		{
			if (curTime < duration)
			{
				var newScale = Vector2.Lerp(srcScale, destScale, curTime / duration);
				tr.localScale = newScale;
				curTime += Time.deltaTime;

				yield return null;
			}
			else
			{
				tr.localScale = destScale;
				break;
			}
		}
	}
}
