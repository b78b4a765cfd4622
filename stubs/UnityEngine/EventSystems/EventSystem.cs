// Stands in for Unity's engine: UnityEngine.EventSystems.EventSystem; its raycast is a GraphicRaycaster's hit test on every canvas.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		public GameObject currentSelectedGameObject { get; private set; }

		protected override void OnEnable()
		{
			if (current == null)
			{
				current = this;
			}
		}

		protected override void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
		}

		/// <summary>
		/// Only stores the object. Unity's version also sends OnDeselect to the previous selection
		/// and OnSelect to the new one, so ISelectHandler and IDeselectHandler never fire here.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
		/// <summary>Whether the raycast at the mouse position finds a UI graphic.</summary>
		public bool IsPointerOverGameObject()
		{
			var results = new List<RaycastResult>();
			RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
			return results.Count > 0;
		}

		/// <summary>The active raycast-target Graphics whose rect holds the pointer, topmost first: higher canvas order, then later in the hierarchy.</summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			var hits = new List<Graphic>();
			foreach (GameObject root in EngineLoop.gameObjects.Where(g => g.transform.parent == null).ToArray())
			{
				Collect(root.transform, eventData.position, hits);
			}
			raycastResults.AddRange(hits.Select((g, i) => (g, i)).OrderByDescending(x => x.g.GetComponentInParent<Canvas>().sortingOrder).ThenByDescending(x => x.i)
				.Select(x => new RaycastResult { gameObject = x.g.gameObject }));
		}

		private static void Collect(Transform t, Vector2 point, List<Graphic> hits)
		{
			if (t.gameObject.isDestroyed || !t.gameObject.activeSelf)
			{
				return;
			}
			Graphic g = t.GetComponent<Graphic>();
			// Only enabled and raycastTarget are checked here. Unity's GraphicRaycaster also skips
			// graphics under a CanvasGroup with blocksRaycasts off, and graphics whose raycast
			// filters reject the point.
			Canvas canvas = g != null && g.enabled && g.raycastTarget ? g.GetComponentInParent<Canvas>() : null;
			if (canvas != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(g.rectTransform, point, canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera, out Vector2 local)
				&& g.rectTransform.rect.Contains(local))
			{
				hits.Add(g);
			}
			foreach (Transform child in t.children)
			{
				Collect(child, point, hits);
			}
		}
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }

		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public int clickCount { get; set; }
		public InputButton button { get; set; }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
}
