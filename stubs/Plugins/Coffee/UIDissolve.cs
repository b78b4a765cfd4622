// Stands in for Coffee.UIExtensions' UIDissolve (UIEffect plug-in): holds its dissolve location, draws nothing.
using UnityEngine;

namespace Coffee.UIExtensions
{
	public class UIDissolve : MonoBehaviour
	{
		/// <summary> 0 = whole, 1 = dissolved. </summary>
		public float location = 0.5f;
	}
}
