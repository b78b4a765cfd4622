// Stands in for Unity's engine: textures and sprites (state holders; a Texture2D keeps a real pixel array).
namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum SpriteMeshType { FullRect, Tight }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		private readonly Color[] pixels;

		/// <summary>A blank 1x1 placeholder, as Resources.Load gives for missing art.</summary>
		public Texture2D() : this(1, 1, TextureFormat.RGBA32, false, false) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			// Format, mipChain and linear are ignored in this stub, unlike Unity, which stores
			// pixels in the given format.
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		// Coordinates outside the texture repeat, as Unity's default wrap mode does.
		private int Index(int x, int y)
		{
			int w = width, h = height;
			return (((y % h) + h) % h) * w + (((x % w) + w) % w);
		}

		public Color GetPixel(int x, int y) => pixels.Length == 0 ? default : pixels[Index(x, y)];

		public void SetPixel(int x, int y, Color color)
		{
			if (pixels.Length > 0)
			{
				pixels[Index(x, y)] = color;
			}
		}

		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
		}
	}
}
