// Stands in for Coffee.UIExtensions' UIEffect (UIEffect plug-in): holds its tone level, draws nothing.
using UnityEngine;

namespace Coffee.UIExtensions
{
	public class UIEffect : MonoBehaviour
	{
		/// <summary> 0 = normal, 1 = full tone (greyscale). </summary>
		public float toneLevel = 1f;
	}
}
