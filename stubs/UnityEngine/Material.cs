// Stands in for Unity's engine: Shader, Material and MaterialPropertyBlock (values held, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Never null here; Unity's Find returns null for an unknown shader name.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Material() { }

		/// <summary>
		/// Drops the shader; in Unity it becomes the material's shader.
		/// </summary>
		public Material(Shader shader) { }

		public Material(Material source)
		{
			if (source != null)
			{
				name = source.name;
				values = new Dictionary<string, object>(source.values);
			}
		}

		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		public void SetFloat(string name, float value) => values[name] = value;
		public void SetColor(string name, Color value) => values[name] = value;
		public void SetTexture(string name, Texture value) => values[name] = value;
		public Texture GetTexture(string name) => values.TryGetValue(name, out object v) ? v as Texture : null;
		public void SetTextureOffset(string name, Vector2 value) => values[name + "_ST"] = value;
		public Vector2 GetTextureOffset(string name) => values.TryGetValue(name + "_ST", out object v) && v is Vector2 o ? o : Vector2.zero;
	}

	public sealed class MaterialPropertyBlock
	{
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetFloat(string name, float value) => values[name] = value;
		public void SetColor(string name, Color value) => values[name] = value;
	}
}
