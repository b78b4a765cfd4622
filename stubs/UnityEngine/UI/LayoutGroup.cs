// Stands in for Unity's engine: UnityEngine.UI layout groups (a grid places its children; the others lay nothing out) and CanvasScaler.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset();
	}

	public class HorizontalLayoutGroup : LayoutGroup { }

	/// <summary>Cells from the upper left, row by row, constraintCount columns (Unity's FixedColumnCount; 0: as many as the width holds).</summary>
	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
		public Vector2 spacing { get; set; }
		public int constraintCount { get; set; }

		/// <summary>Where an active child's pivot goes in this group's space: its cell by its index among the active children.</summary>
		internal Vector2 CellPosition(RectTransform child)
		{
			Rect r = ((RectTransform)transform).rect;
			int index = transform.children.TakeWhile(c => c != child).Count(c => c.gameObject.activeSelf);
			int columns = constraintCount > 0 ? constraintCount : Mathf.Max(1, (int)((r.width - padding.left - padding.right + spacing.x) / (cellSize.x + spacing.x)));
			return new Vector2(r.xMin + padding.left + index % columns * (cellSize.x + spacing.x) + cellSize.x * child.pivot.x,
				r.yMax - padding.top - index / columns * (cellSize.y + spacing.y) - cellSize.y * (1f - child.pivot.y));
		}
	}

	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}
}
