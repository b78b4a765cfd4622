// Stands in for GGEZ's PerfectPixelCamera (pixel-perfect orthographic camera plug-in): holds its setting, changes nothing.
using UnityEngine;

namespace GGEZ
{
	public class PerfectPixelCamera : MonoBehaviour
	{
		public int TexturePixelsPerWorldUnit = 100;
	}
}
