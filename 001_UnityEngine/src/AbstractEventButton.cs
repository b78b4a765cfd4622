/*
 * Base button for event windows that fades through the inherited CanvasGroup transition and starts
 * hidden. Every click listener is wrapped so clicks made during a fade are dropped. Disabling the
 * button greys its label through the tone effect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class AbstractEventButton : AbstractEventElement
{
	[SerializeField] private Transform container;
	[SerializeField] protected Button button;
	[SerializeField] private Text label;
	[SerializeField] private Coffee.UIExtensions.UIEffect labelEffect;

	protected override void Awake()
	{
		base.Awake();

		if (labelEffect != null)
			labelEffect.toneLevel = 0;

		// The button is hidden instantly here, with no fade, so the window that adds it can fade
		// it in later.
		Hide();
	}

	public string text
	{
		get => label != null ? label.text : string.Empty;

		set
		{
			if (label != null)
				label.text = value;
		}
	}

	/// <summary>
	/// While a Show or Hide fade is running (isTransition), the click is ignored and the callback
	/// does not run.
	/// </summary>
	public void AddListener(Action callback)
	{
		if (callback != null)
		{
			button.onClick.AddListener(() =>
			{
				if (!isTransition)
					callback();
			});
		}
	}

	public void SetOffset(Vector3 offset)
	{
		if (container != null)
			container.localPosition += offset;
	}

	public virtual void SetEnabled(bool value)
	{
		if (button != null)
			button.interactable = value;

		if (labelEffect != null)
			labelEffect.toneLevel = value ? 0 : 1;
	}
}
