/*
 * Unity components for the visual layers of a roguelike map tile. Each layer type overrides a
 * fixed sorting order and whether its sprite may flip. Clouds fade out or shrink with coroutines
 * when their visibility changes. Event tiles recolor their sprites every LateUpdate from the base
 * tile's state values, using material property blocks. A battle tile additionally spawns its first
 * enemy character as a child and cleans it up on destroy. Serializable skin structs swap sprites
 * by location type, and small helper components hold marker, pathfinding and selection sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Inspector pairing of a tile type with the event prefab used for it.
/// </summary>
[Serializable]
public class RogueLikeTileEventAssets
{
	public ERogueLikeTileType type;

	public RogueLikeTileEvent prefab;
}

/// <summary>
/// Shows or hides the blocked icon. Only the blocked flag reaches the renderer; SetAvailable always
/// hides the icon.
/// </summary>
public class RogueLikeTileAvailable : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer blockedIcon;

	private void Awake()
	{
		if (blockedIcon != null)
		{
			blockedIcon.sortingOrder = 2;
		}
	}

	public void SetBlocked()
	{
		SetState(false, true);
	}

	public void SetAvailable(bool value)
	{
		SetState(value, false);
	}

	private void SetState(bool available, bool blocked)
	{
		if (blockedIcon != null)
		{
			blockedIcon.gameObject.SetActive(blocked);
		}
	}
}

/// <summary>
/// Cloud layer with a near and a far sprite pair picked at random from the assigned assets when the
/// object wakes.
/// </summary>
public class RogueLikeTileCloud : AbstractRogueLikeTile
{
	protected override bool flipAvailable
	{
		get
		{
			return false;
		}
	}

	protected override int sortingOrder
	{
		get
		{
			return 6;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Random is called on the assigned sprite list.
		RogueLikeTileCloudAssets rogueLikeTileCloudAssets = this.sprites.Random<RogueLikeTileCloudAssets>();
		if (this.icon != null)
		{
			this.icon.sprite = rogueLikeTileCloudAssets.nearSprite;
			// The real* fields start from the renderers' current state, so the first SetVisible
			// call only animates what actually changes.
			this.realNearVisible = this.icon.enabled;
			this.realNearScale = true;
			this.nearHolder = new CloudAnimationHolder(this.icon, this.animDurationMin, this.animDurationMax, this.animSize);
		}
		if (this.farIcon != null)
		{
			this.realFarVisible = this.farIcon.enabled;
			this.farIcon.sprite = rogueLikeTileCloudAssets.farSprite;
			this.farIcon.sortingOrder = this.sortingOrder;
			// flipAvailable is false for clouds, so this always sets flipX to false.
			this.farIcon.flipX = (flipAvailable && RandomNeedFlip());
		}
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
		if (this.nearHolder != null)
		{
			this.nearHolder.Update(Time.deltaTime);
		}
	}

	/// <summary>
	/// Near and far visibility are set independently, and the near icon's scale follows the far
	/// flag. The near icon shrinks only when farVisible turns false after having been true.
	/// </summary>
	public void SetVisible(bool nearVisible, bool farVisible)
	{
		this.SetVisibleForIcon(this.icon, ref this.realNearVisible, nearVisible);
		this.SetVisibleForIcon(this.farIcon, ref this.realFarVisible, farVisible);
		this.SetScaleForIcon(this.icon, ref this.realNearScale, farVisible);
	}

	/// <summary>
	/// Showing is immediate. Hiding fades alpha over 0.5 seconds and disables the renderer only in
	/// the callback. realVisible is updated at once, so a repeated call with the same value does
	/// nothing and does not start a second coroutine.
	/// </summary>
	private void SetVisibleForIcon(SpriteRenderer target, ref bool realVisible, bool value)
	{
		if (realVisible != value)
		{
			realVisible = value;
			if (value)
			{
				if (target != null)
				{
					target.enabled = value;
				}
			}
			else
			{
				base.StartCoroutine(this.HideCoroutine(target, 0.5f, delegate()
				{
					if (target != null)
					{
						target.enabled = value;
					}
				}));
			}
		}
	}

	/// <summary>
	/// Only a change to false starts shrinking. A change back to true records the flag but leaves
	/// the scale as it is.
	/// </summary>
	private void SetScaleForIcon(SpriteRenderer target, ref bool realScaling, bool value)
	{
		if (realScaling != value)
		{
			realScaling = value;
			if (!value)
			{
				base.StartCoroutine(this.ScaleCoroutine(target, 0.5f));
			}
		}
	}

	/// <summary>
	/// Lerps alpha from its current value to 0, one step per frame, then forces exactly 0 in case
	/// the last frame stopped short. The callback runs even when target is null.
	/// </summary>
	private IEnumerator HideCoroutine(SpriteRenderer target, float duration, Action callback)
	{
		if (target != null)
		{
			float srcAlpha = target.color.a;
			float destAlpha = 0f;
			float curTime = 0f;
			for (;;)
			{
				if (curTime >= duration)
				{
					break;
				}
				float lerp = curTime / duration;
				Utils.ChangeAlpha(target, Mathf.Lerp(srcAlpha, destAlpha, lerp));
				curTime += Time.deltaTime;
				yield return null;
			}
			Utils.ChangeAlpha(target, destAlpha);
		}
		if (callback != null)
		{
			callback();
		}
		yield break;
	}

	/// <summary>
	/// Lerps the local scale to 75% of its scale at start over the duration. Each run shrinks from
	/// the current scale, so two runs leave 0.75 × 0.75 = 0.5625 of the first scale.
	/// </summary>
	private IEnumerator ScaleCoroutine(SpriteRenderer target, float duration)
	{
		Vector3 srcScale = target.transform.localScale;
		Vector3 destScale = srcScale * 0.75f;
		float curTime = 0f;
		for (;;)
		{
			if (curTime >= duration)
			{
				break;
			}
			float lerp = curTime / duration;
			target.transform.localScale = Vector3.Lerp(srcScale, destScale, lerp);
			curTime += Time.deltaTime;
			yield return null;
		}
		target.transform.localScale = destScale;
		yield break;
	}

	[SerializeField]
	private SpriteRenderer farIcon;

	[SerializeField]
	private List<RogueLikeTileCloudAssets> sprites;

	[SerializeField]
	private float animDurationMin;

	[SerializeField]
	private float animDurationMax;

	[Range(0f, 10f)]
	[SerializeField]
	private float animSize;

	private CloudAnimationHolder nearHolder;

	private bool realNearVisible;

	private bool realFarVisible;

	private bool realNearScale;
}

/// <summary>
/// Base for event tiles. It toggles particle effects by tile status and applies location skins.
/// </summary>
public class RogueLikeTileEvent : AbstractRogueLikeTile
{
	public Vector3 placeholderOffset
	{
		get
		{
			// Offset from the tile's own position to the placeholder object, or zero if none is
			// assigned.
			return (this.placeholderOffsetObj == null) ? Vector3.zero : (this.placeholderOffsetObj.position - base.transform.position);
		}
	}

	protected override int sortingOrder
	{
		get
		{
			return 4;
		}
	}

	protected override bool flipAvailable
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// The listed particle objects are active only while the tile's status is OPENED, and inactive
	/// for any other status.
	/// </summary>
	public virtual void UpdateVisual(RogueLikeTileInfo info)
	{
		for (int i = 0; i < this.stopIfVisited.Count; i++)
		{
			ParticleSystem particleSystem = this.stopIfVisited[i];
			if (particleSystem != null)
			{
				particleSystem.gameObject.SetActive(info.status == ERogueLikeTileStatus.OPENED);
			}
		}
	}

	public void ApplySkin(ELocationType type)
	{
		this.skins.ApplySkin(type);
	}

	[SerializeField]
	private List<ParticleSystem> stopIfVisited;

	[SerializeField]
	private RogueLikeTileEventSkins skins;

	[SerializeField]
	private Transform placeholderOffsetObj;
}

/// <summary>
/// Battle tile: its sprite elements and the spawned enemy are tinted every frame from the tile
/// state.
/// </summary>
public class RogueLikeTileEventBattle : RogueLikeTileEvent
{
	protected override void Awake()
	{
		base.Awake();
		for (int i = 0; i < this.elements.Count; i++)
		{
			SpriteRenderer spriteRenderer = this.elements[i];
			if (spriteRenderer != null)
			{
				spriteRenderer.sortingOrder = this.sortingOrder;
			}
		}
	}

	/// <summary>
	/// The spawned character is a separate instantiated object, so it is destroyed explicitly here.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (this.characterInMap != null)
		{
			this.characterInMap.DestroySelf();
			this.characterInMap = null;
		}
	}

	/// <summary>
	/// Runs in LateUpdate so the state values set earlier in the frame are used for coloring. The
	/// character's renderers are refreshed too, which keeps the enemy in step with the tile.
	/// </summary>
	protected override void LateUpdate()
	{
		base.LateUpdate();
		for (int i = 0; i < this.elements.Count; i++)
		{
			SpriteRenderer sr = this.elements[i];
			this.UpdateSpriteElement(sr);
		}
		if (this.characterInMap != null)
		{
			for (int j = 0; j < this.characterInMap.spriteRenderers.Count; j++)
			{
				SpriteRenderer characterRenderer = this.characterInMap.spriteRenderers[j];
				this.UpdateSpriteElement(characterRenderer);
			}
		}
	}

	/// <summary>
	/// Sets greyscale through the property block, then color directly. Alpha is visible minus
	/// visited: with visible 1 and visited 1 it is 0, so a visited battle disappears; with visited
	/// 0 it stays 1.
	/// </summary>
	private void UpdateSpriteElement(SpriteRenderer sr)
	{
		if (sr == null)
		{
			return;
		}
		sr.GetPropertyBlock(this.propBlock);
		Greyscale.SetGreyscalePropertyBlock(this.propBlock, base.stateGreyscale.value);
		sr.SetPropertyBlock(this.propBlock);
		Color color = base.stateColor.value;
		color.a = base.stateVisible.value - base.stateVisited.value;
		sr.color = color;
	}

	/// <summary>
	/// Resolves each enemy id to an entity, skipping ids that do not resolve, and shows only the
	/// first one found. An empty list or a prefab that fails to load is logged, and no character is
	/// spawned.
	/// </summary>
	public override void SetupOwner(RogueLikeTile owner)
	{
		base.SetupOwner(owner);
		List<CharacterIdAndPlaceholderAndHealth> enemies = owner.info.battle.enemies;
		List<CharacterEntity> list = new List<CharacterEntity>();
		for (int i = 0; i < enemies.Count; i++)
		{
			CharacterIdAndPlaceholderAndHealth characterIdAndPlaceholderAndHealth = enemies[i];
			CharacterEntity characterEntityByBaseIdAndLevel = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(characterIdAndPlaceholderAndHealth.id.baseId, characterIdAndPlaceholderAndHealth.id.level);
			if (characterEntityByBaseIdAndLevel != null)
			{
				list.Add(characterEntityByBaseIdAndLevel);
			}
		}
		if (list.Count == 0)
		{
			RogueLikeTileEventBattle.logger.Error("SetupOwner: entities list is empty, why?");
			return;
		}
		CharacterEntity characterEntity = list[0];
		GameObject characterPrefab = Resources.Load<GameObject>(characterEntity.PrefabName);
		if (characterPrefab == null)
		{
			RogueLikeTileEventBattle.logger.Error(string.Concat(new object[]
			{
				"SetupOwner: can't load prefab for character with id=",
				characterEntity.BaseId,
				" and level=",
				characterEntity.Level
			}));
			return;
		}
		// The character is placed at the tile's placeholder position with identity rotation, unit
		// scale, no flip and the tile's sorting order, so it draws at the same layer as the event.
		GameObject characterObject = UnityEngine.Object.Instantiate<GameObject>(characterPrefab);
		this.characterInMap = CustomExtensions.AddOrGetComponent<CharacterInMap>(characterObject);
		this.characterInMap.Setup(characterEntity, new CharacterInfo(characterEntity.BaseId, characterEntity.Level, characterEntity.ParamHP));
		this.characterInMap.transform.SetParent(base.transform);
		this.characterInMap.transform.localPosition = CharacterPlaceholder.GetCharacterPosition(Vector3.zero);
		this.characterInMap.transform.localRotation = Quaternion.identity;
		this.characterInMap.transform.localScale = Vector3.one;
		this.characterInMap.flipX = false;
		this.characterInMap.SetSortingOrder(this.sortingOrder);
	}

	private static readonly Log4Unity logger = Log4Unity.GetLogger<RogueLikeTileEventBattle>();

	[SerializeField]
	private List<SpriteRenderer> elements;

	private CharacterInMap characterInMap;
}

/// <summary>
/// Chest event that swaps its icon between locked and opened sprites.
/// </summary>
public class RogueLikeTileEventChest : RogueLikeTileEvent
{
	public override void UpdateVisual(RogueLikeTileInfo info)
	{
		base.UpdateVisual(info);
		if (info.type == ERogueLikeTileType.CHEST && this.icon != null)
		{
			// Shows the opened sprite only when the chest is both unlocked and visited. Any other
			// combination shows the locked sprite.
			this.icon.sprite = ((!info.chest.isLocked && info.status == ERogueLikeTileStatus.VISITED) ? this.openedSprite : this.lockedSprite);
		}
	}

	[SerializeField]
	private Sprite openedSprite;

	[SerializeField]
	private Sprite lockedSprite;
}

/// <summary>
/// Result of resolving a tile event: whether the tile counts as visited, plus an optional state
/// object. empty means not visited and success means visited, both without state.
/// </summary>
public struct RogueLikeTileEventResult
{
	public RogueLikeTileEventResult(bool visited) : this(visited, null)
	{
	}

	public RogueLikeTileEventResult(bool visited, object obj)
	{
		this.visited = visited;
		this.state = obj;
	}

	public static RogueLikeTileEventResult empty
	{
		get
		{
			return new RogueLikeTileEventResult(false, null);
		}
	}

	public static RogueLikeTileEventResult success
	{
		get
		{
			return new RogueLikeTileEventResult(true, null);
		}
	}

	public bool visited;

	public object state;
}

[Serializable]
public struct RogueLikeTileEventSkin
{
	/// <summary>
	/// Returns the sprite of the first entry whose location type matches, or null if none matches.
	/// </summary>
	public Sprite GetSpriteByLocationType(ELocationType locationType)
	{
		for (int i = 0; i < this.values.Count; i++)
		{
			if (this.values[i].locationType == locationType)
			{
				return this.values[i].sprite;
			}
		}
		return null;
	}

	[SerializeField]
	public SpriteRenderer target;

	[SerializeField]
	public List<RogueLikeTileEventSkinValue> values;
}

[Serializable]
public struct RogueLikeTileEventSkins
{
	/// <summary>
	/// Skins with no target, or with no sprite for this location, keep their current sprite.
	/// </summary>
	public void ApplySkin(ELocationType locationType)
	{
		for (int i = 0; i < this.values.Count; i++)
		{
			SpriteRenderer target = this.values[i].target;
			if (target != null)
			{
				Sprite spriteByLocationType = this.values[i].GetSpriteByLocationType(locationType);
				if (spriteByLocationType != null)
				{
					target.sprite = spriteByLocationType;
				}
			}
		}
	}

	[SerializeField]
	public List<RogueLikeTileEventSkin> values;
}

[Serializable]
public class RogueLikeTileEventStateAssets
{
	public ERogueLikeTileType type;

	public AbstractRogueLikeMapEvent prefab;
}

/// <summary>
/// Event tile whose elements fade out as it is visited, while its inverse elements fade in.
/// </summary>
public class RogueLikeTileEventWithElements : RogueLikeTileEvent
{
	protected override void Awake()
	{
		base.Awake();
		for (int i = 0; i < this.elements.Count; i++)
		{
			SpriteRenderer spriteRenderer = this.elements[i];
			if (spriteRenderer != null)
			{
				spriteRenderer.sortingOrder = this.sortingOrder;
			}
		}
		for (int j = 0; j < this.elementsInverse.Count; j++)
		{
			SpriteRenderer inverseRenderer = this.elementsInverse[j];
			if (inverseRenderer != null)
			{
				inverseRenderer.sortingOrder = this.sortingOrder;
			}
		}
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
		for (int i = 0; i < this.elements.Count; i++)
		{
			SpriteRenderer spriteRenderer = this.elements[i];
			if (spriteRenderer != null)
			{
				this.UpdateSpriteElement(spriteRenderer, false);
			}
		}
		for (int j = 0; j < this.elementsInverse.Count; j++)
		{
			SpriteRenderer inverseRenderer = this.elementsInverse[j];
			if (inverseRenderer != null)
			{
				this.UpdateSpriteElement(inverseRenderer, true);
			}
		}
	}

	/// <summary>
	/// Alpha is the renderer's own alpha scaled by a state factor. Normal elements use visible −
	/// visited and inverse ones use visible − (1 − visited). With visible 1 and visited 1, normal
	/// elements get 0 and inverse ones get 1; with visited 0 it is the reverse. The color goes only
	/// into the property block, so sr.color keeps its own alpha and the fade does not compound
	/// frame to frame.
	/// </summary>
	private void UpdateSpriteElement(SpriteRenderer sr, bool inverse)
	{
		if (sr == null)
		{
			return;
		}
		Color color = base.stateColor.value;
		if (inverse)
		{
			color.a = sr.color.a * (base.stateVisible.value - (1f - base.stateVisited.value));
		}
		else
		{
			color.a = sr.color.a * (base.stateVisible.value - base.stateVisited.value);
		}
		sr.GetPropertyBlock(this.propBlock);
		Greyscale.SetGreyscalePropertyBlock(this.propBlock, base.stateGreyscale.value);
		Greyscale.SetGreyscaleMultiplierPropertyBlock(this.propBlock, BuiltinSettingsController.RogueLikeTileGreyscaleMultiplier);
		Greyscale.SetColorPropertyBlock(this.propBlock, color);
		sr.SetPropertyBlock(this.propBlock);
	}

	[SerializeField]
	private List<SpriteRenderer> elements;

	[SerializeField]
	private List<SpriteRenderer> elementsInverse;
}

public class RogueLikeTileMark : AbstractRogueLikeTile
{
	protected override int sortingOrder
	{
		get
		{
			return 7;
		}
	}

	protected override bool flipAvailable
	{
		get
		{
			return false;
		}
	}
}

[Serializable]
public class RogueLikeTileMarkerAssets
{
	/// <summary>
	/// A new instance with no sprite, so isValid is false for it.
	/// </summary>
	public static RogueLikeTileMarkerAssets empty
	{
		get
		{
			return new RogueLikeTileMarkerAssets();
		}
	}

	public bool isValid
	{
		get
		{
			return this.sprite != null;
		}
	}

	[SerializeField]
	public ERogueLikeTileType type;

	[SerializeField]
	public Sprite sprite;
}

/// <summary>
/// Wraps a sprite renderer found on the same object when none is assigned; the sprite getter and
/// setter ignore a missing renderer.
/// </summary>
public class RogueLikeTilePathfinding : MonoBehaviour
{
	public Sprite sprite
	{
		get
		{
			return (this.icon == null) ? null : this.icon.sprite;
		}
		set
		{
			if (this.icon != null)
			{
				this.icon.sprite = value;
			}
		}
	}

	private void Awake()
	{
		if (this.icon == null)
		{
			this.icon = base.GetComponent<SpriteRenderer>();
		}
	}

	[SerializeField]
	private SpriteRenderer icon;
}

public class RogueLikeTileProps : AbstractRogueLikeTile
{
	protected override int sortingOrder
	{
		get
		{
			return 3;
		}
	}

	protected override bool flipAvailable
	{
		get
		{
			return true;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		if (this.sortingGroup == null)
		{
			this.sortingGroup = CustomExtensions.AddOrGetComponent<SortingGroup>(base.gameObject);
		}
		if (this.sortingGroup != null)
		{
			// Props whose object name contains "impass" in any letter case get sorting order 5,
			// and all others 4.
			this.sortingGroup.sortingOrder = ((!base.name.ToLowerInvariant().Contains("impass")) ? 4 : 5);
		}
	}

	[SerializeField]
	protected SortingGroup sortingGroup;
}

public class RogueLikeTileSelection : MonoBehaviour
{
	private void Awake()
	{
		if (this.icon != null)
		{
			this.icon.sortingOrder = 3;
		}
	}

	public void SetAvailable(bool value)
	{
		if (this.icon != null)
		{
			// Swaps between the available and unavailable sprite; with no icon assigned the call
			// does nothing.
			this.icon.sprite = ((!value) ? this.unavailableSprite : this.availableSprite);
		}
	}

	[SerializeField]
	private SpriteRenderer icon;

	[SerializeField]
	private Sprite availableSprite;

	[SerializeField]
	private Sprite unavailableSprite;
}
