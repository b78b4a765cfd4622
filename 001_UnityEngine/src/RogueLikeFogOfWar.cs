/*
 * Draws fog of war as a texture on a renderer stretched over the map. When rooms are created it
 * places the renderer and scales it to 1.5 times the map bounds. It then fills a fresh texture
 * with fogColor and clears a view around every available or visited tile. OpenView clears more
 * views later, and IsFogOfWarHere reads the alpha at a world point. Pixel writes stay local until
 * ApplyInternal uploads them. Awake disables the component and its GameObject, and every instance
 * method returns early while the component is disabled.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RogueLikeFogOfWar : MonoBehaviour {
	private static RogueLikeFogOfWar instance = null;

	[SerializeField, Range(1, 200)] private int viewScale = 110;
	[SerializeField] private Color fogColor;
	[SerializeField] private Color viewColor;
	[SerializeField] private Texture2D fogTexture;
	private Renderer ren = null;
	private Texture2D texture = null;
	private Bounds mapBounds;
	private Bounds fakeBounds;

	private const float SCALE_FACTOR = 1.5f;
	private const float PIXEL_FACTOR = 10.24f;
	private const float FOG_ALPHA_MIN = 0.8f;

	void Awake() {
		instance = this;
		ren = GetComponent<Renderer>();
		enabled = false;
		gameObject.SetActive(false);
		RogueLikeController.onRoomsCreated += OnRoomsCreated;
	}

	void OnDestroy() {
		RogueLikeController.onRoomsCreated -= OnRoomsCreated;
	}

	private void OnRoomsCreated(Vector2 startPos, Vector2 lastPos, Bounds bounds) {
		if (!enabled) {
			return;
		}
		mapBounds = bounds;
		// fakeBounds covers the same area as the renderer and is what maps world points to pixels.
		fakeBounds = new Bounds(bounds.center, bounds.size * SCALE_FACTOR);
		Vector3 worldPos = new Vector3(mapBounds.center.x, mapBounds.center.y, transform.position.z);
		// Texture pixels follow the scaled size: bounds of 20 by 10 give 30 by 15 units, and
		// (int)(30 × 10.24 × 2) by (int)(15 × 10.24 × 2) gives 614 by 307 pixels.
		Vector3 textureSize = mapBounds.size * SCALE_FACTOR;
		transform.position = worldPos;
		transform.localScale = textureSize;
		Create(ref texture, "fog_of_war", (int)(textureSize.x * PIXEL_FACTOR * 2), (int)(textureSize.y * PIXEL_FACTOR * 2), TextureFormat.ARGB32, FilterMode.Point);
		Reload(ref texture);
		ApplyInternal(ref texture);
	}

	private void Create(ref Texture2D texture, string name, int width, int height, TextureFormat format, FilterMode filterMode) {
		if (!enabled) {
			return;
		}
		texture = new Texture2D(width, height, format, false, false);
		ren.material.mainTexture = texture;
		texture.name = name;
		texture.filterMode = filterMode;
		for (int x = 0; x < texture.width; x++) {
			for (int y = 0; y < texture.height; y++) {
				texture.SetPixel(x, y, fogColor);
			}
		}
	}

	private void Reload(ref Texture2D texture) {
		if (!enabled) {
			return;
		}
		int width = RogueLikeController.LocationInfo.width;
		int height = RogueLikeController.LocationInfo.height;
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				if (RogueLikeController.LocationInfo[x, y] != null) {
					RogueLikeTileInfo tileInfo = RogueLikeController.LocationInfo[x, y];
					if (tileInfo.status == ERogueLikeTileStatus.AVAILABLE || tileInfo.status == ERogueLikeTileStatus.VISITED) {
						RogueLikeTile tile = RogueLikeController.GetTile(tileInfo.x, tileInfo.y);
						// Each tile is stamped without an upload; the single apply after the loop
						// uploads them all.
						OpenViewInternal(ref texture, tile.transform.position, tile.transform.localScale, false);
					}
				}
			}
		}
		ApplyInternal(ref texture);
	}

	private void TextureAlpha(ref Texture2D texture, Texture2D src, int x, int y, int width, int height) {
		if (!enabled) {
			return;
		}
		int ox = Mathf.FloorToInt(width * 0.5f);
		int oy = Mathf.FloorToInt(height * 0.5f);
		for (int i = x; i < x + width; i++) {
			for (int j = y; j < y + height; j++) {
				// The source is sampled by the fraction of the stamp covered, so it stretches to
				// any size. A pixel's alpha is 1 minus the source's red, so white clears fog and
				// black keeps it.
				float px = (float)(i - x) / width;
				float py = (float)(j - y) / height;
				int srcx = Mathf.FloorToInt(src.width * px);
				int srcy = Mathf.FloorToInt(src.height * py);
				Color pc = src.GetPixel(srcx, srcy);
				Color nc = fogColor;
				nc.a = 1 - pc.r;
				// Subtracting half the size centres the stamp on x, y.
				Point(ref texture, i - ox, j - oy, nc);
			}
		}
	}

	private void BoxAlpha(ref Texture2D texture, int x, int y, int width, int height) {
		if (!enabled) {
			return;
		}
		int ox = Mathf.FloorToInt(width * 0.5f);
		int oy = Mathf.FloorToInt(height * 0.5f);
		for (int i = x; i < x + width; i++) {
			for (int j = y; j < y + height; j++) {
				// Distance from the centre, scaled by 0.9 over sqrt(ox × oy), blends viewColor at
				// the centre into fogColor further out; Color.Lerp clamps factors past 1.
				float dist = Vector2.Distance(new Vector2(i, j), new Vector2(x + ox, y + oy)) / Mathf.Sqrt(ox * oy) * 0.9f;
				Color color = Color.Lerp(viewColor, fogColor, dist);
				Point(ref texture, i - ox, j - oy, color);
			}
		}
	}

	private void Point(ref Texture2D texture, int x, int y, Color color) {
		if (!enabled) {
			return;
		}
		// Only a lower alpha is written, so overlapping views never bring fog back.
		if (texture.GetPixel(x, y).a > color.a) {
			texture.SetPixel(x, y, color);
		}
	}

	public static void OpenView(Transform transform, bool apply) {
		if (instance == null) {
			return;
		}
		instance.OpenViewInternal(ref instance.texture, transform.position, transform.localScale, apply);
	}

	public static void OpenView(Vector3 worldPos, Vector2 size, bool apply) {
		if (instance == null) {
			return;
		}
		instance.OpenViewInternal(ref instance.texture, worldPos, size, apply);
	}

	private void OpenViewInternal(ref Texture2D texture, Vector3 worldPos, Vector2 size, bool apply) {
		if (!enabled) {
			return;
		}
		Vector2i pixel = GetPixelByWorldPosition(worldPos);
		// Stamp size is the world size times viewScale: a 1 by 1 tile at 110 gives a 110 by 110
		// pixel stamp.
		TextureAlpha(ref texture, fogTexture, pixel.x, pixel.y, (int)(size.x * viewScale), (int)(size.y * viewScale));
		if (apply) {
			ApplyInternal(ref texture);
		}
	}

	public static bool IsFogOfWarHere(Transform transform) {
		if (transform == null) {
			// Without a transform or an instance the point counts as fogged; a disabled instance
			// reports no fog.
			return true;
		}
		return IsFogOfWarHere(transform.position);
	}

	public static bool IsFogOfWarHere(Vector3 worldPos) {
		if (instance == null) {
			return true;
		}
		return instance.IsForOgWarInternal(worldPos, ref instance.texture);
	}

	private bool IsForOgWarInternal(Vector3 worldPos, ref Texture2D texture) {
		if (!enabled) {
			return false;
		}
		Vector2i pixel = GetPixelByWorldPosition(worldPos);
		// Fog means an alpha above 0.8.
		return texture.GetPixel(pixel.x, pixel.y).a > FOG_ALPHA_MIN;
	}

	public static void Apply() {
		if (instance == null) {
			return;
		}
		instance.ApplyInternal(ref instance.texture);
	}

	private void ApplyInternal(ref Texture2D texture) {
		if (!enabled) {
			return;
		}
		texture.Apply();
	}

	private Vector2i GetPixelByWorldPosition(Vector3 worldPos) {
		if (!enabled) {
			return Vector2i.zero;
		}
		// The point is normalised inside fakeBounds and scaled to the texture: with min.x at -15,
		// a width of 30 and 614 pixels, x 0 maps to pixel 307.
		float worldX = (worldPos.x - fakeBounds.min.x) / fakeBounds.size.x;
		float worldY = (worldPos.y - fakeBounds.min.y) / fakeBounds.size.y;
		int x = (int)(worldX * texture.width);
		int y = (int)(worldY * texture.height);
		return new Vector2i(x, y);
	}
}
