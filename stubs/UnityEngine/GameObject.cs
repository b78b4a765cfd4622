// Stands in for Unity's engine: GameObject, an active flag, a name and a list of components (the first is its Transform).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isAsset;
		internal bool keepOnLoad;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			EngineLoop.gameObjects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		#region Active
		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; ; t = t.parent)
				{
					if (!t.gameObject.activeSelfValue || t.gameObject.isDestroyed)
					{
						return false;
					}
					if (t.parent == null)
					{
						return !t.gameObject.isAsset;
					}
				}
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
			{
				return;
			}
			bool before = activeInHierarchy;
			activeSelfValue = value;
			if (before != activeInHierarchy)
			{
				EngineLoop.ActivationChanged(this, !before);
			}
		}
		#endregion

		#region Components
		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
			{
				return transform;
			}
			if (typeof(RectTransform).IsAssignableFrom(componentType))
			{
				return transform is RectTransform rt ? rt : transform.ReplaceWith((RectTransform)Activator.CreateInstance(componentType, true));
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
			{
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && GetComponent(required) == null)
					{
						AddComponent(required);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (activeInHierarchy)
			{
				EngineLoop.Activate(c);
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.isDestroyed); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.isDestroyed).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.isDestroyed).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return ComponentsInChildren(type, includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return ComponentsInChildren(type, includeInactive).ToArray(); }

		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
		public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
		public Component GetComponentInParent(Type type, bool includeInactive = false) { return ComponentsInParent(type, includeInactive).FirstOrDefault(); }

		private IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				yield break;
			}
			foreach (Component c in GetComponents(type))
			{
				yield return c;
			}
			foreach (Transform child in transform.children.ToArray())
			{
				foreach (Component c in child.gameObject.ComponentsInChildren(type, includeInactive))
				{
					yield return c;
				}
			}
		}

		private IEnumerable<Component> ComponentsInParent(Type type, bool includeInactive)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (includeInactive || t.gameObject.activeInHierarchy)
				{
					foreach (Component c in t.gameObject.GetComponents(type))
					{
						yield return c;
					}
				}
			}
		}
		#endregion

		/// <summary>An active object by name, or by path from a root ("Root/Child", "/Root/Child").</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineLoop.gameObjects.ToArray())
			{
				if (go.isDestroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1])
				{
					continue;
				}
				Transform t = go.transform;
				int i = parts.Length - 1;
				for (; i > 0 && t.parent != null && t.parent.name == parts[i - 1]; i--)
				{
					t = t.parent;
				}
				if (i == 0 && (!name.StartsWith("/") || t.parent == null))
				{
					return go;
				}
			}
			return null;
		}
	}
}
