// Stands in for Unity's engine: Transform, the hierarchy of objects and their local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each Transform's parent, its ordered children and its local position, rotation and
	/// scale. World values are worked out on each read by walking up the parent chain. SetParent
	/// recomputes the local values so the world ones stay when asked.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPositionValue;
		private Quaternion localRotationValue = Quaternion.identity;
		private Vector3 localScaleValue = Vector3.one;

		protected internal Transform() { }

		#region Hierarchy
		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == parentTransform)
			{
				return;
			}
			for (Transform t = parent; t != null; t = t.parentTransform)
			{
				if (t == this)
				{
					return;
				}
			}
			Vector3 worldPosition = position, scale = lossyScale;
			Quaternion worldRotation = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			parentTransform?.children.Remove(this);
			parentTransform = parent;
			parent?.children.Add(this);
			if (worldPositionStays)
			{
				rotation = worldRotation;
				Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
				position = worldPosition;
			}
			if (wasActive != gameObject.activeInHierarchy)
			{
				EngineLoop.ActivationChanged(gameObject, !wasActive);
			}
		}

		/// <summary>
		/// A root gives 0 here, where Unity gives its index among the scene's roots.
		/// </summary>
		public int GetSiblingIndex() { return parentTransform != null ? parentTransform.children.IndexOf(this) : 0; }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public void SetSiblingIndex(int index)
		{
			// A root stays where it is here, where Unity reorders the scene's roots.
			if (parentTransform == null)
			{
				return;
			}
			List<Transform> siblings = parentTransform.children;
			siblings.Remove(this);
			siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray())
			{
				child.SetParent(null, true);
			}
		}

		/// <summary>A child (active or not) by name, or by a path of names ("A/B").</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current.children.FirstOrDefault(c => c.name == part && !c.isDestroyed);
				if (current == null)
				{
					return null;
				}
			}
			return current;
		}

		/// <summary>Swaps this plain Transform for a RectTransform, keeping its place, values and children.</summary>
		internal RectTransform ReplaceWith(RectTransform rt)
		{
			rt.go = go;
			go.components[0] = rt;
			rt.parentTransform = parentTransform;
			if (parentTransform != null)
			{
				parentTransform.children[parentTransform.children.IndexOf(this)] = rt;
			}
			rt.children.AddRange(children);
			children.ForEach(c => c.parentTransform = rt);
			rt.localPosition = localPositionValue;
			rt.localRotationValue = localRotationValue;
			rt.localScaleValue = localScaleValue;
			isDestroyed = true;
			return rt;
		}
		#endregion

		#region Position
		public virtual Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 position
		{
			get { return parentTransform != null ? parentTransform.TransformPoint(localPosition) : localPosition; }
			set { localPosition = parentTransform != null ? parentTransform.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return parentTransform != null ? parentTransform.rotation * localRotationValue : localRotationValue; }
			set { localRotationValue = parentTransform != null ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale { get { return parentTransform != null ? Vector3.Scale(parentTransform.lossyScale, localScaleValue) : localScaleValue; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 inParent = localPosition + localRotationValue * Vector3.Scale(localScaleValue, point);
			return parentTransform != null ? parentTransform.TransformPoint(inParent) : inParent;
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = parentTransform != null ? parentTransform.InverseTransformPoint(point) : point;
			Vector3 p = Quaternion.Inverse(localRotationValue) * (inParent - localPosition);
			return new Vector3(Div(p.x, localScaleValue.x), Div(p.y, localScaleValue.y), Div(p.z, localScaleValue.z));
		}

		private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		#endregion
	}
}
