/*
 * Static access point for shared assets loaded from Resources. Every sprite and prefab goes
 * through Load, which caches by path, and LoadPrefab returns the requested component of the loaded
 * GameObject. The properties load on access rather than up front, and the cache makes repeated
 * reads cheap. The UI value colors and the character selection tint and outline also live here.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary> Shared assets: the rogue-like map and event prefabs (Resources "Prefabs/GlobalAssets/&lt;Name&gt;"),
/// empty item icons ("Sprites/GlobalAssets/&lt;Name&gt;") and the UI's value and selection colors. </summary>
public static class GlobalAssetsController
{
	private const string PREFABS_PATH = "Prefabs/GlobalAssets/";
	private const string SPRITES_PATH = "Sprites/GlobalAssets/";

	/// <summary>
	/// Keyed by the full Resources path. A null or destroyed entry does not count as cached, so a
	/// missing asset is looked up again on every request.
	/// </summary>
	private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

	#region Colors

	/// <summary>
	/// The channels are 0..255 values scaled to 0..1 (45/255 ≈ 0.18). Alpha is 1 through the
	/// three-argument constructor.
	/// </summary>
	public static readonly Color PositiveColor = new Color(45f / 255f, 207f / 255f, 49f / 255f);
	public static readonly Color NeutralColor = Color.white;
	public static readonly Color NegativeColor = new Color(254f / 255f, 84f / 255f, 28f / 255f);

	/// <summary> Tint and outline of a selectable character: no outline when not selected, green when an ally is targeted. </summary>
	public static void GetCharacterSelectionColors(ECharacterSelection selection, out Color color, out Color colorOutline)
	{
		// Every selection gets the same white tint; only the outline colour changes.
		color = Color.white;
		switch (selection)
		{
			case ECharacterSelection.NORMAL:
				colorOutline = Color.white;
				break;
			case ECharacterSelection.ALLY:
				colorOutline = PositiveColor;
				break;
			default:
				// Any other selection gets a white outline with alpha 0, which draws nothing.
				colorOutline = new Color(1f, 1f, 1f, 0f);
				break;
		}
	}

	#endregion

	#region Icons

	public static Sprite EmptyItemIcon { get { return Load<Sprite>(SPRITES_PATH + "EmptyItemIcon"); } }

	public static Sprite GetEmptyFittingItemIcon(EFittingItemSlot slot)
	{
		// The slot's enum name is appended as is, so every slot needs a sprite named
		// "EmptyFittingItemIcon" followed by that name.
		return Load<Sprite>(SPRITES_PATH + "EmptyFittingItemIcon" + slot);
	}

	#endregion

	#region Prefabs

	public static RogueLikeTileAvailable RogueLikeAvailablePrefab { get { return LoadPrefab<RogueLikeTileAvailable>("RogueLikeAvailable"); } }
	public static RogueLikeTileMark RogueLikeMarkPrefab { get { return LoadPrefab<RogueLikeTileMark>("RogueLikeMark"); } }
	public static RogueLikeTileSelection RogueLikeSelectionPrefab { get { return LoadPrefab<RogueLikeTileSelection>("RogueLikeSelection"); } }
	public static RogueLikeTilePathfinding RogueLikePathfindingPrefab { get { return LoadPrefab<RogueLikeTilePathfinding>("RogueLikePathfinding"); } }
	public static CommonEventButton RogueLikeEventButtonWithTextPrefab { get { return LoadPrefab<CommonEventButton>("RogueLikeEventButtonWithText"); } }
	public static CommonEventButton RogueLikeEventScaleButtonPrefab { get { return LoadPrefab<CommonEventButton>("RogueLikeEventScaleButton"); } }
	public static ItemEventButton RogueLikeEventItemButtonPrefab { get { return LoadPrefab<ItemEventButton>("RogueLikeEventItemButton"); } }
	public static UseItemEventButton RogueLikeEventUseItemButtonPrefab { get { return LoadPrefab<UseItemEventButton>("RogueLikeEventUseItemButton"); } }
	public static ShopItemEventButton RogueLikeEventBuyItemButtonPrefab { get { return LoadPrefab<ShopItemEventButton>("RogueLikeEventBuyItemButton"); } }
	public static EnemyEventButton RogueLikeEventEnemyButtonPrefab { get { return LoadPrefab<EnemyEventButton>("RogueLikeEventEnemyButton"); } }
	public static CharacterAbilityEventButton RogueLikeEventCharacterAbilityButtonPrefab { get { return LoadPrefab<CharacterAbilityEventButton>("RogueLikeEventCharacterAbilityButton"); } }

	#endregion

	private static T LoadPrefab<T>(string name) where T : Component
	{
		GameObject prefab = Load<GameObject>(PREFABS_PATH + name);
		// This returns null both when the prefab is missing and when it has no component of type
		// T.
		return prefab != null ? prefab.GetComponent<T>() : null;
	}

	private static T Load<T>(string path) where T : Object
	{
		Object asset;
		// asset is a UnityEngine.Object, whose == also reports destroyed objects as null. Such
		// entries are reloaded and overwritten.
		if (!cache.TryGetValue(path, out asset) || asset == null)
		{
			asset = Resources.Load<T>(path);
			cache[path] = asset;
		}
		// as T gives null when the object stored under the path is not a T.
		return asset as T;
	}
}
