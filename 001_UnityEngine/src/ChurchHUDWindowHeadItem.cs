/*
 * Sets the sprites of one church HUD head button from a character and two flags. With no
 * character, or a head that is not opened, it shows the serialized unknown sprites. An opened head
 * loads the character's alive or dead icons by path from Resources.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChurchHUDWindowHeadItem : AbstractUIItem
{
	[SerializeField] private Button button;

	[SerializeField] private Sprite unknownNormal;
	[SerializeField] private Sprite unknownHover;

	public CharacterEntity entity { get; private set; }
	public bool isOpened      { get; private set; }
	public bool isCompleted   { get; private set; }

	protected override void OnDestroy()
	{
		base.OnDestroy();

		entity = null;
	}

	/// <summary>
	/// Stores all three values even when entity is null; in that case the flags are ignored and the
	/// unknown sprites are used.
	/// </summary>
	public void SetupHead(CharacterEntity entity, bool isOpened, bool isCompleted)
	{
		this.entity    = entity;
		this.isOpened  = isOpened;
		this.isCompleted = isCompleted;

		if (entity == null)
		{
			if (button != null)
			{
				button.CopySprites(CreateButtonSpriteSet(unknownNormal, unknownHover));
			}

			return;
		}

		ButtonSpritesSet buttonSpriteSet;

		if (isOpened)
		{
			if (isCompleted)
			{
				buttonSpriteSet = CreateButtonSpriteSet(entity.ChurchHeadAssets.DeadNormalIconName, entity.ChurchHeadAssets.DeadHoverIconName);
			}
			else
			{
				buttonSpriteSet = CreateButtonSpriteSet(entity.ChurchHeadAssets.AliveNormalIconName, entity.ChurchHeadAssets.AliveHoverIconName);
			}
		}
		else
		{
			buttonSpriteSet = CreateButtonSpriteSet(unknownNormal, unknownHover);
		}

		if (button != null)
		{
			button.CopySprites(buttonSpriteSet);
		}
	}

	/// <summary>
	/// Resources.Load returns null for a path with no Sprite, and that null goes into the sprite
	/// set unchanged.
	/// </summary>
	private static ButtonSpritesSet CreateButtonSpriteSet(string normalPath, string hoverPath)
	{
		Sprite normal = Resources.Load<Sprite>(normalPath);
		Sprite hover  = Resources.Load<Sprite>(hoverPath);

		return CreateButtonSpriteSet(normal, hover);
	}

	private static ButtonSpritesSet CreateButtonSpriteSet(Sprite normal, Sprite hover)
	{
		// The hover sprite fills the second and third slots, and the normal sprite fills the first
		// and fourth.
		return new ButtonSpritesSet(normal, hover, hover, normal);
	}
}
