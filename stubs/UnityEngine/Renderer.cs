// Stands in for Unity's engine: Renderer and SpriteRenderer (state holders, nothing drawn).
namespace UnityEngine
{
	/// <summary>
	/// Renderers here only hold state, and nothing is drawn. Unlike in Unity, enabled, sortingOrder
	/// and the property block change no output.
	/// </summary>
	public class Renderer : Component
	{
		private Material instanceMaterial;
		private MaterialPropertyBlock block;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public Material sharedMaterial { get; set; }

		/// <summary>The world-space box of what is drawn; the base renderer draws nothing.</summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		/// <summary>The renderer's own copy of its shared material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (instanceMaterial == null && sharedMaterial != null)
				{
					instanceMaterial = new Material(sharedMaterial);
					sharedMaterial = instanceMaterial;
				}
				return instanceMaterial;
			}
			set => sharedMaterial = instanceMaterial = value;
		}

		public void GetPropertyBlock(MaterialPropertyBlock properties)
		{
			properties.values.Clear();
			if (block != null)
			{
				foreach (var pair in block.values)
				{
					properties.values[pair.Key] = pair.Value;
				}
			}
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			block = new MaterialPropertyBlock();
			foreach (var pair in properties.values)
			{
				block.values[pair.Key] = pair.Value;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }

		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
				{
					return base.bounds;
				}
				Rect r = sprite.rect;
				float ppu = sprite.pixelsPerUnit;
				Vector3 center = new Vector3((r.width / 2f - sprite.pivot.x) / ppu * (flipX ? -1f : 1f), (r.height / 2f - sprite.pivot.y) / ppu * (flipY ? -1f : 1f), 0f);
				Vector3 scale = transform.lossyScale;
				Vector3 size = new Vector3(Mathf.Abs(r.width / ppu * scale.x), Mathf.Abs(r.height / ppu * scale.y), 0f);
				return new Bounds(transform.TransformPoint(center), size);
			}
		}
	}
}
