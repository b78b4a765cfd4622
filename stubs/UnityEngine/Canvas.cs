// Stands in for Unity's engine: Canvas, CanvasGroup, RenderMode and RectTransformUtility (screen math of an overlay canvas).
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

		/// <summary>
		/// Empty in this stub; Unity runs the pending layout and graphic updates of its canvases
		/// here.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public sealed class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}

		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = Vector3.zero;
			if (rect == null)
			{
				return false;
			}
			float z = rect.position.z;
			if (cam == null)
			{
				worldPoint = new Vector3(screenPoint.x, screenPoint.y, z);
			}
			else
			{
				Vector3 p = cam.ViewportToWorldPoint(new Vector3(screenPoint.x / Screen.width, screenPoint.y / Screen.height, z - cam.transform.position.z));
				worldPoint = new Vector3(p.x, p.y, z);
			}
			return true;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 world;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
			{
				return false;
			}
			Vector3 d = world - rect.position;
			// Undoes only each ancestor's scale, not its rotation. Unity maps the point through
			// the rect's full inverse transform.
			for (Transform t = rect; t != null; t = t.parent)
			{
				d = new Vector3(d.x / t.localScale.x, d.y / t.localScale.y, d.z);
			}
			localPoint = new Vector2(d.x, d.y);
			return true;
		}
	}
}
