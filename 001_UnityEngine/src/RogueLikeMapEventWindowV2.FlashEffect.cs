/*
 * Flashes a full-window image: it is tinted, set fully opaque, then faded linearly to transparent,
 * by default white over 0.25 s. Starting a flash stops the previous one and clears its alpha
 * first.
 */
using System.Collections;
using UnityEngine;

public partial class RogueLikeMapEventWindowV2
{
	private void StopFlashEffect()
	{
		if (flashEffectCoroutine != null)
		{
			StopCoroutine(flashEffectCoroutine);
			flashEffectCoroutine = null;
		}

		Utils.ChangeAlpha(flashEffectImage, 0f);
	}

	public void RunFlashEffect()
	{
		RunFlashEffect(Color.white);
	}

	public void RunFlashEffect(Color color)
	{
		RunFlashEffect(0.25f, color);
	}

	public void RunFlashEffect(float duration, Color color)
	{
		StopFlashEffect();
		flashEffectCoroutine = StartCoroutine(FlashEffectCoroutine(duration, color));
	}

	private IEnumerator FlashEffectCoroutine(float duration, Color color)
	{
		float curTime = 0f;

		Utils.ChangeColor(flashEffectImage, color);
		Utils.ChangeAlpha(flashEffectImage, 1f);

		while (true)
		{
			if (curTime < duration)
			{
				Utils.ChangeAlpha(flashEffectImage, 1f - curTime / duration);
				curTime += Time.deltaTime;

				yield return null;
			}
			else
			{
				// Once curTime reaches the duration, alpha is set to exactly 0; a duration of 0
				// goes straight here on the first step.
				Utils.ChangeAlpha(flashEffectImage, 0f);
				break;
			}
		}
	}
}
