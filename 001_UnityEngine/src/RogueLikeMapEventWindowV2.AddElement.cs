/*
 * Creates event UI elements from prefabs for the window. Each one is instantiated, set up,
 * parented under the left, right or bottom holder and hidden. It then fades in after a delay that
 * grows with the number of elements already added. The elements list is what Clear and Remove work
 * on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class RogueLikeMapEventWindowV2
{
	private readonly List<AbstractEventElement> elements = new();

	/// <summary>
	/// setup runs before parenting and before Hide, so it works on the fresh instance. A null
	/// prefab returns null, and a position outside the three cases leaves the instance unparented.
	/// </summary>
	private T AddElement<T>(ERogueLikeEventStatePosition pos, T prefab, Action<T> setup) where T : AbstractEventElement
	{
		if (prefab != null)
		{
			var instance = Instantiate(prefab);

			if (setup != null)
				setup(instance);

			if (instance != null)
			{
				switch (pos)
				{
					case ERogueLikeEventStatePosition.BOTTOM:
						instance.transform.SetParent(bottomButtonsHolder, true);
						break;

					case ERogueLikeEventStatePosition.LEFT:
						instance.transform.SetParent(leftButtonsHolder, true);
						break;

					case ERogueLikeEventStatePosition.RIGHT:
						instance.transform.SetParent(rightButtonsHolder, true);
						break;
				}

				instance.transform.localPosition = Vector3.zero;
				instance.transform.localRotation = Quaternion.identity;
				instance.transform.localScale = Vector3.one;

				instance.Hide();
				// Fade-ins are staggered: the third element (Count 2) waits 2 × 0.15 = 0.3 s, then
				// fades over 0.15 s. The coroutine runs on the element itself, so destroying the
				// element ends the wait.
				instance.StartCoroutine(DelayedShow(instance, elements.Count * DELAYED_SHOW_TIME, DELAYED_SHOW_TIME));
				elements.Add(instance);

				return instance;
			}
		}

		return null;
	}

	public T AddButton<T>(ERogueLikeEventStatePosition pos, bool gamepadSelection, T prefab, Action<T> setup, Action<T> callback = null) where T : AbstractEventButton
	{
		T button = AddElement(pos, prefab, setup);

		if (button == null)
			return null;

		// The window's OnPlayButtonClick handler is added before the caller's callback. Both are
		// skipped while the button is fading.
		button.AddListener(OnPlayButtonClick);

		if (callback != null)
			button.AddListener(() => callback(button));

		if (gamepadSelection)
			UniversalInput.SetMousePosition(button.transform, canvas, EAnchor.MIDDLE);

		return button;
	}

	public T AddLocalizedText<T>(ERogueLikeEventStatePosition pos, T prefab, string localeKey) where T : CommonEventLocalizedText
	{
		Action<T> setup = new(x => x.SetupLocalizedText(localeKey));
		return AddElement(pos, prefab, setup);
	}

	public void Remove<T>(T t) where T : AbstractEventElement
	{
		if (t == null)
			return;

		if (elements.Contains(t))
			elements.Remove(t);

		t.DestroySelf();
	}

	private IEnumerator DelayedShow(AbstractEventElement element, float delay, float duration)
	{
		yield return new WaitForSeconds(delay);

		if (element != null)
			element.Show(duration);
	}
}
