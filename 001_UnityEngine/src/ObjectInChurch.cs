/*
 * A clickable church object that tints its sprite and outline by selection state. On click it
 * plays the default button sound, then invokes the inspector-assigned click event.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectInChurch : AbstractObjectIn
{
	[SerializeField]
	private SpriteRenderer spriteOutliner;

	[SerializeField]
	private Button.ButtonClickedEvent onClick = new Button.ButtonClickedEvent();

	public override void Select(ECharacterSelection selection)
	{
		base.Select(selection);
		
		Color color;
		Color colorOutline;
		GlobalAssetsController.GetCharacterSelectionColors(selection, out color, out colorOutline);
		if (this.spriteRenderer != null)
		{
			color.a = this.spriteRenderer.color.a;
			this.spriteRenderer.color = color;
		}
		
		if (this.spriteOutliner != null)
		{
			// Setting the color on sharedMaterial affects every renderer sharing that material.
			spriteOutliner.sharedMaterial.SetColor("_OutlineColor", colorOutline);
		}
	}

	public void Click()
	{
		GlobalSoundController.PlaySound(BuiltinSettingsController.UIDefaultSoundButtonClickId);
		
		if (this.onClick != null)
		{
			this.onClick.Invoke();
		}
	}
}
