// Stands in for Unity's engine: the OnMouse* messages to the behaviours of the collider under the mouse (the nearest to the camera), sent before Update.
namespace UnityEngine
{
	public static partial class EngineLoop
	{
		private static readonly RaycastHit2D[] mouseHits = new RaycastHit2D[16];
		private static GameObject mouseOver, mouseDown;

		private static void SendMouseEvents()
		{
			Camera camera = Camera.main;
			GameObject hit = null;
			if (camera != null)
			{
				Ray ray = camera.ScreenPointToRay(Input.mousePosition);
				// Only 2D colliders are hit, and at most 16 of them; Unity also casts against 3D
				// colliders.
				int count = Physics2D.RaycastNonAlloc(ray.origin, Vector2.zero, mouseHits);
				for (int i = 0; i < count; i++)
				{
					GameObject go = mouseHits[i].collider.gameObject;
					if (hit == null || go.transform.position.z < hit.transform.position.z)
					{
						hit = go;
					}
				}
			}
			if (mouseOver != hit)
			{
				SendMouse(mouseOver, Message.OnMouseExit);
				SendMouse(hit, Message.OnMouseEnter);
				mouseOver = hit;
			}
			SendMouse(hit, Message.OnMouseOver);
			// Unity also sends OnMouseDrag while the button is held; this stub has no such
			// message.
			if (Input.GetKeyDown(KeyCode.Mouse0))
			{
				mouseDown = hit;
				SendMouse(hit, Message.OnMouseDown);
			}
			else if (Input.GetKeyUp(KeyCode.Mouse0))
			{
				SendMouse(mouseDown, Message.OnMouseUp);
				if (mouseDown == hit)
				{
					SendMouse(hit, Message.OnMouseUpAsButton);
				}
				mouseDown = null;
			}
		}

		private static void SendMouse(GameObject go, Message message)
		{
			if (go == null || go.isDestroyed || !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.isActiveAndEnabled && c.awoken && !c.isDestroyed)
				{
					Send(c, message);
				}
			}
		}
	}
}
