/*
 * Fades a UI element by driving its CanvasGroup alpha, either instantly or through one coroutine
 * at a time. Show and Hide start from the current alpha, so reversing partway through a fade
 * continues from where it stopped. isTransition is true while that coroutine runs, and buttons
 * read it to ignore clicks.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public abstract class AbstractEventElement : AbstractUIItem
{
	[SerializeField] private CanvasGroup canvasGroup;

	private Coroutine coroutine;

	public bool isTransition => coroutine != null;

	protected override void Awake()
	{
		base.Awake();

		if (canvasGroup == null)
			canvasGroup = GetComponent<CanvasGroup>();
	}

	public void Show(float duration = 0f)
	{
		Transition(duration, canvasGroup != null ? canvasGroup.alpha : 0f, 1f);
	}

	public void Hide(float duration = 0f)
	{
		Transition(duration, canvasGroup != null ? canvasGroup.alpha : 1f, 0f);
	}

	/// <summary>
	/// Any running fade is stopped first, so the latest call wins. A duration of 0 or less sets the
	/// alpha at once and leaves isTransition false.
	/// </summary>
	private void Transition(float duration, float from, float to)
	{
		Stop();

		if (duration > 0f)
			coroutine = StartCoroutine(TransitionCoroutine(duration, from, to));
		else if (canvasGroup != null)
			canvasGroup.alpha = to;
	}

	private void Stop()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
			coroutine = null;
		}
	}

	private IEnumerator TransitionCoroutine(float duration, float from, float to)
	{
		yield return new WaitForEndOfFrame();

		if (canvasGroup != null)
		{
			float curTime = 0f;

			while (true)
			{
				if (curTime < duration)
				{
					canvasGroup.alpha = Mathf.Lerp(from, to, curTime / duration);

					yield return null;

					curTime += Time.deltaTime;
				}
				else
				{
					canvasGroup.alpha = to;
					break;
				}
			}
		}

		coroutine = null;
	}
}
