/*
 * Shows a passive effect stack as an icon, a duration counter and one cloned background per
 * stacked copy, and keeps them in sync by subscribing to the stack's duration and count events.
 * SetupStack pushes the current values through both handlers before it subscribes, so the view is
 * correct before any event fires. OnDestroy unsubscribes from the stack and destroys every
 * background clone it made.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PassiveEffectStackItem : AbstractUIItem
{
	[SerializeField] private RectTransform stackTemplate = null;
	[SerializeField] private RectTransform stackLayout = null;
	[SerializeField] private Image icon = null;
	[SerializeField] private Text counterLabel = null;
	/// <summary>
	/// Offset applied per index to each background clone; with the default (2, 2), clone 3 sits at
	/// the template position plus (6, 6, 0).
	/// </summary>
	[SerializeField] private Vector2 stackShift = new Vector2(2.0f, 2.0f);

	private List<RectTransform> stackBackgrounds = new List<RectTransform>();

	public IPassiveEffectStack passiveEffectStack { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		if (stackTemplate != null)
		{
			// The template is only a source for Instantiate, so it is hidden and never counted
			// among the backgrounds.
			stackTemplate.gameObject.SetActive(false);
		}
	}

	public void SetupStack(IPassiveEffectStack passiveEffectStack)
	{
		this.passiveEffectStack = passiveEffectStack;

		// The duration handler reads passiveEffectStack for the icon, so the field must be
		// assigned before this call.
		OnPassiveEffectStackDuration(this.passiveEffectStack.stackDuration);
		this.passiveEffectStack.onStackDuration += OnPassiveEffectStackDuration;

		OnPassiveEffectStackChanged(this.passiveEffectStack.stackCount);
		this.passiveEffectStack.onStackChanged += OnPassiveEffectStackChanged;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (passiveEffectStack != null)
		{
			passiveEffectStack.onStackDuration -= OnPassiveEffectStackDuration;
			passiveEffectStack.onStackChanged -= OnPassiveEffectStackChanged;
			passiveEffectStack = null;
		}

		if (stackBackgrounds.Count > 0)
		{
			for (int i = 0; i < stackBackgrounds.Count; i++)
			{
				var bg = stackBackgrounds[i];
				if (bg != null)
				{
					Destroy(bg.gameObject);
					bg = null;
				}
			}
			stackBackgrounds.Clear();
		}
	}

	private void OnPassiveEffectStackDuration(uint duration)
	{
		if (icon != null)
		{
			// The icon is refreshed on every duration change as well as during setup.
			icon.sprite = passiveEffectStack.GetIcon();
		}

		if (counterLabel != null)
		{
			// Only durations from 1 to 999 are printed: 5 shows "5", while 0 or anything of 1000
			// and above leaves the label empty.
			counterLabel.text = (duration > 0U && duration < 1000U) ? duration.ToString() : string.Empty;
		}
	}

	private void OnPassiveEffectStackChanged(int count)
	{
		if (stackLayout != null)
		{
			// Grows by cloning from the current count up to the new one, or shrinks by destroying
			// from the end, so surviving clones keep their index and offset; without a template
			// nothing is added and the list stays short of the count.
			if (stackBackgrounds.Count < count)
			{
				for (int i = stackBackgrounds.Count; i < count; i++)
				{
					if (stackTemplate != null)
					{
						var bg = Instantiate(stackTemplate);
						bg.gameObject.SetActive(true);
						bg.SetParent(stackLayout);
						bg.anchoredPosition3D = GetStackAnchoredPosition(stackTemplate.anchoredPosition3D, i);
						bg.localRotation = Quaternion.identity;
						bg.localScale = Vector3.one;
						stackBackgrounds.Add(bg);
					}
				}
			}
			else if (stackBackgrounds.Count > count)
			{
				for (int i = stackBackgrounds.Count - 1; i >= count; i--)
				{
					var bg = stackBackgrounds[i];
					stackBackgrounds.RemoveAt(i);
					Destroy(bg.gameObject);
				}
			}

			// Moving each clone to first sibling in ascending order leaves the highest index
			// first, so lower indices draw on top of higher ones.
			for (int i = 0; i < stackBackgrounds.Count; i++)
			{
				var bg = stackBackgrounds[i];
				if (bg != null)
				{
					bg.SetAsFirstSibling();
				}
			}
		}
	}

	private Vector3 GetStackAnchoredPosition(Vector3 current, int idx)
	{
		return current + new Vector3(stackShift.x * idx, stackShift.y * idx, 0.0f);
	}
}
