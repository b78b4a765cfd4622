// Stands in for Unity's engine: the player loop (a non-Unity call for the host and tests: Step runs one frame, Reset clears all).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		/// <summary>
		/// There are no FixedUpdate, trigger or collision messages, so none of Unity's physics
		/// callbacks ever run here.
		/// </summary>
		internal enum Message { Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnMouseEnter, OnMouseOver, OnMouseExit, OnMouseDown, OnMouseUp, OnMouseUpAsButton, OnApplicationQuit }

		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<Object> scriptableObjects = new List<Object>();
		private static readonly List<Component> started = new List<Component>();
		private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<Type, MethodInfo[]> messageCache = new Dictionary<Type, MethodInfo[]>();
		private static readonly int messageCount = Enum.GetValues(typeof(Message)).Length;

		#region Frame
		/// <summary>Runs one frame: scene load, Time, Start, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, destroys.</summary>
		public static void Step(float deltaTime = 1f / 60f)
		{
			SceneManager.ApplyPendingLoad();
			Time.Advance(deltaTime);
			RunStarts();
			SendMouseEvents();
			Broadcast(Message.Update);
			Coroutine.Run(false);
			Broadcast(Message.LateUpdate);
			pressedGUILabels.Clear();
			Broadcast(Message.OnGUI);
			pendingGUILabels.Clear();
			Coroutine.Run(true);
			ProcessDestroys();
		}

		/// <summary>Destroys every object and clears the caches, the scene state and the time.</summary>
		public static void Reset()
		{
			foreach (GameObject go in gameObjects.ToArray().Where(g => g.transform.parent == null))
			{
				DestroyNow(go);
			}
			gameObjects.Clear();
			scriptableObjects.Clear();
			started.Clear();
			destroyQueue.Clear();
			Coroutine.running.Clear();
			Resources.ClearCache();
			SceneManager.ResetScenes();
			Time.ResetTime();
			Input.ResetInput();
			mouseOver = mouseDown = null;
			PlayerPrefs.Forget();
			Application.isQuitting = false;
			Application.targetFrameRate = -1;
			pendingGUILabels.Clear();
			pressedGUILabels.Clear();
		}

		private static void RunStarts()
		{
			while (true)
			{
				Component[] ready = started.Where(c => c.startPending && !c.isDestroyed && IsActiveAndEnabled(c)).ToArray();
				if (ready.Length == 0)
				{
					break;
				}
				foreach (Component c in ready)
				{
					c.startPending = false;
					if (!c.isDestroyed)
					{
						object result = Send(c, Message.Start);
						if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb)
						{
							mb.StartCoroutine(routine);
						}
					}
				}
			}
			started.RemoveAll(c => c.isDestroyed || !c.startPending);
		}

		/// <summary>
		/// Ignores script execution order such as DefaultExecutionOrder, which Unity applies.
		/// Objects go in the order gameObjects holds them, and each object's components in their
		/// list order.
		/// </summary>
		internal static void Broadcast(Message message)
		{
			foreach (GameObject go in gameObjects.ToArray())
			{
				if (go.isDestroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components.ToArray())
				{
					if (c.awoken && !c.startPending && !c.isDestroyed && IsActiveAndEnabled(c) && GetMethod(c, message) != null)
					{
						Send(c, message);
					}
				}
			}
		}

		private static bool IsActiveAndEnabled(Component c) { return c is Behaviour b ? b.isActiveAndEnabled : c.gameObject.activeInHierarchy; }
		#endregion

		#region Messages
		private static MethodInfo GetMethod(Component c, Message message)
		{
			Type type = c.GetType();
			if (!messageCache.TryGetValue(type, out MethodInfo[] methods))
			{
				methods = new MethodInfo[messageCount];
				for (int i = 0; i < messageCount; i++)
				{
					string name = ((Message)i).ToString();
					for (Type t = type; t != null && methods[i] == null && t != typeof(Component); t = t.BaseType)
					{
						methods[i] = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					}
				}
				messageCache[type] = methods;
			}
			return methods[(int)message];
		}

		/// <summary>Calls a message method on a component if it has one; an exception is logged, as Unity does.</summary>
		internal static object Send(Component c, Message message)
		{
			MethodInfo method = GetMethod(c, message);
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		/// <summary>A component on an object that became active: Awake once, OnEnable if enabled, Start queued.</summary>
		internal static void Activate(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				c.startPending = true;
				started.Add(c);
				Send(c, Message.Awake);
			}
			if (!c.isDestroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
			{
				Send(c, Message.OnEnable);
			}
		}

		/// <summary>Runs Awake/OnEnable or OnDisable over a subtree whose activeInHierarchy just changed.</summary>
		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.isDestroyed)
				{
					continue;
				}
				if (active)
				{
					if (!go.activeInHierarchy)
					{
						return;
					}
					Activate(c);
				}
				else if (c.awoken && (!(c is Behaviour b) || b.enabled))
				{
					Send(c, Message.OnDisable);
				}
			}
			if (!active)
			{
				Coroutine.StopWhere(co => co.owner.gameObject == go);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf && !child.isDestroyed)
				{
					ActivationChanged(child.gameObject, active);
				}
			}
		}
		#endregion

		#region Destroy
		internal static void QueueDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		private static void ProcessDestroys()
		{
			KeyValuePair<Object, float>[] due = destroyQueue.Where(p => p.Value <= Time.time).ToArray();
			destroyQueue.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> pair in due)
			{
				DestroyNow(pair.Key);
			}
			gameObjects.RemoveAll(g => g.isDestroyed);
		}

		/// <summary>Destroys at once: OnDisable and OnDestroy over the tree, then it leaves its parent and reads as null.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			// A Transform destroys its whole object here, where Unity refuses to destroy a
			// Transform component and logs an error.
			if (obj is Transform t)
			{
				obj = t.gameObject;
			}
			if ((obj as Component)?.gameObject.isAsset ?? (obj as GameObject)?.isAsset ?? false)
			{
				Debug.LogError("Destroying assets is not permitted: " + obj.name);
				return;
			}
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
				{
					ActivationChanged(go, false);
				}
				DestroyTree(go);
				go.transform.parentTransform?.children.Remove(go.transform);
				go.transform.parentTransform = null;
			}
			else if (obj is Component c)
			{
				if (c.awoken && c.gameObject.activeInHierarchy && c is Behaviour b && b.enabled)
				{
					Send(c, Message.OnDisable);
				}
				Coroutine.StopWhere(co => co.owner == c);
				if (c.awoken)
				{
					Send(c, Message.OnDestroy);
				}
				c.isDestroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.isDestroyed = true;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
			Coroutine.StopWhere(co => co.owner.gameObject == go);
			foreach (Component c in go.components.ToArray())
			{
				if (c.awoken)
				{
					Send(c, Message.OnDestroy);
				}
				c.isDestroyed = true;
			}
			go.isDestroyed = true;
		}
		#endregion
	}
}
