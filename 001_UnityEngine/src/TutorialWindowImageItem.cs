/*
 * Fills one tutorial row: the image is a Resources sprite named by the element, falling back to
 * emptySprite when none is found, and the label gets the element's locale key.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialWindowImageItem : AbstractUIItem
{
	[SerializeField] private Image image = null;
	[SerializeField] private LocalizedText label = null;

	[SerializeField] private Sprite emptySprite = null;

	public void SetupTutorialItem(TutorialImageElement element)
	{
		if (image != null)
		{
			Sprite sprite = Resources.Load<Sprite>(element.IconName);

			if (sprite == null)
			{
				sprite = emptySprite;
			}

			image.sprite = sprite;
		}

		if (label != null)
		{
			label.LocaleKey = element.TextLocaleKey;
		}
	}
}
