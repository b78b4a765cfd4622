using UnityEngine;

/// <summary> A notice in the global tooltips column: it stays for a while, fades out and destroys itself. </summary>
public abstract class AbstractGlobalTooltip : AbstractUIItem
{
	[SerializeField] private CanvasGroup canvasGroup = null;
	[SerializeField] private float fadeDuration = 0.5f;

	private float duration;
	private float time;

	public void SetupTooltip(float duration)
	{
		this.duration = duration;
		time = 0f;
		if (canvasGroup != null)
		{
			canvasGroup.alpha = 1f;
		}
	}

	protected virtual void Update()
	{
		time += Time.deltaTime;
		if (canvasGroup != null && fadeDuration > 0f)
		{
			canvasGroup.alpha = Mathf.Clamp01((duration + fadeDuration - time) / fadeDuration);
		}
		if (time >= duration + fadeDuration)
		{
			DestroySelf();
		}
	}
}
