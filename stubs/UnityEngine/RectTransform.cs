// Stands in for Unity's engine: RectTransform, a Transform placed by anchors, pivot and size inside its parent's rect.
namespace UnityEngine
{
	/// <summary>
	/// Places a RectTransform in its parent's rect from anchors, pivot and sizeDelta, and works
	/// these out on every read. Unity moves a grid child or a root canvas in a layout or canvas
	/// update. Here, localPosition and rect take the grid cell or the screen at the moment they are
	/// read.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
		private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
		private Vector2 pivotValue = new Vector2(0.5f, 0.5f);
		private Vector2 sizeDeltaValue = new Vector2(100f, 100f);

		private RectTransform() { }

		public Vector2 anchorMin { get { return anchorMinValue; } set { anchorMinValue = value; } }
		public Vector2 anchorMax { get { return anchorMaxValue; } set { anchorMaxValue = value; } }
		public Vector2 pivot { get { return pivotValue; } set { pivotValue = value; } }
		public Vector2 sizeDelta { get { return sizeDeltaValue; } set { sizeDeltaValue = value; } }
		public Vector2 anchoredPosition { get; set; }

		public Vector3 anchoredPosition3D
		{
			get { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPositionValue.z); }
			set { anchoredPosition = value; localPositionValue.z = value.z; }
		}

		private Rect parentRect { get { return parentTransform is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); } }

		/// <summary>Where the anchors put the pivot when anchoredPosition is zero, in the parent's space.</summary>
		private Vector2 anchorReference
		{
			get
			{
				Rect p = parentRect;
				Vector2 min = p.min + p.size * anchorMinValue, max = p.min + p.size * anchorMaxValue;
				return min + (max - min) * pivotValue;
			}
		}

		/// <summary>A root screen-space canvas (no canvas above it) covers the screen: its rect is the screen, its corners are screen pixels.</summary>
		private bool drivenByCanvas
		{
			get
			{
				return go != null && go.GetComponent<Canvas>() is Canvas c && (c.renderMode == RenderMode.ScreenSpaceOverlay || c.worldCamera == null && c.renderMode == RenderMode.ScreenSpaceCamera)
					&& (parentTransform == null || parentTransform.GetComponentInParent<Canvas>(true) == null);
			}
		}

		/// <summary>A grid layout on the parent places this active child in its cell (as Unity's layout rebuild does).</summary>
		private UI.GridLayoutGroup drivingGrid { get { return go != null && go.activeSelf && parentTransform != null && parentTransform.GetComponent<UI.GridLayoutGroup>() is UI.GridLayoutGroup g && g.enabled ? g : null; } }

		public override Vector3 localPosition
		{
			get
			{
				UI.GridLayoutGroup grid = drivingGrid;
				Vector2 a = drivenByCanvas ? new Vector2(Screen.width * pivotValue.x, Screen.height * pivotValue.y) : grid != null ? grid.CellPosition(this) : anchorReference + anchoredPosition;
				return new Vector3(a.x, a.y, localPositionValue.z);
			}
			set { anchoredPosition = (Vector2)value - anchorReference; localPositionValue.z = value.z; }
		}

		public Rect rect
		{
			get
			{
				UI.GridLayoutGroup grid = drivingGrid;
				Vector2 size = drivenByCanvas ? new Vector2(Screen.width, Screen.height) : grid != null ? grid.cellSize : parentRect.size * (anchorMaxValue - anchorMinValue) + sizeDeltaValue;
				return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - sizeDeltaValue * pivotValue; }
			set
			{
				Vector2 offset = value - offsetMin;
				sizeDeltaValue -= offset;
				anchoredPosition += offset * (Vector2.one - pivotValue);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + sizeDeltaValue * (Vector2.one - pivotValue); }
			set
			{
				Vector2 offset = value - offsetMax;
				sizeDeltaValue += offset;
				anchoredPosition += offset * pivotValue;
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			int i = (int)axis;
			Vector2 parentSize = parentRect.size;
			float parentPart = (i == 0 ? parentSize.x * (anchorMaxValue.x - anchorMinValue.x) : parentSize.y * (anchorMaxValue.y - anchorMinValue.y));
			if (i == 0)
			{
				sizeDeltaValue.x = size - parentPart;
			}
			else
			{
				sizeDeltaValue.y = size - parentPart;
			}
		}

		public void GetWorldCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin, 0f);
			corners[1] = new Vector3(r.xMin, r.yMax, 0f);
			corners[2] = new Vector3(r.xMax, r.yMax, 0f);
			corners[3] = new Vector3(r.xMax, r.yMin, 0f);
			for (int i = 0; i < 4; i++)
			{
				corners[i] = TransformPoint(corners[i]);
			}
		}
	}
}
