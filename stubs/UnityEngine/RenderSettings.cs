// Stands in for Unity's engine: RenderSettings and UnityEngine.Rendering (AmbientMode, SortingGroup), state holders.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
		public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;
	}
}

namespace UnityEngine.Rendering
{
	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }

	public sealed class SortingGroup : Behaviour
	{
		public int sortingOrder { get; set; }
	}
}
