// Stands in for Unity's engine: scenes. A load makes an empty scene active on the next frame and destroys what was not kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// A scene load here creates no objects. The request waits until ApplyPendingLoad finds every
	/// operation allowed to activate, then destroys the old roots and raises the events.
	/// </summary>
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded { get { return SceneManager.GetActiveScene().name == name && name != null; } }
		public bool IsValid() { return name != null; }

		/// <summary>The root objects of the scene (those not kept by DontDestroyOnLoad).</summary>
		public GameObject[] GetRootGameObjects()
		{
			return isLoaded ? SceneManager.Roots() : new GameObject[0];
		}
	}

	public static class SceneManager
	{
		private static Scene active = new Scene { name = "Start", buildIndex = 0 };
		private static Scene? pending;
		private static readonly List<AsyncOperation> pendingOperations = new List<AsyncOperation>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Request(new Scene { name = "Scene" + sceneBuildIndex, buildIndex = sceneBuildIndex }); }
		/// <summary>
		/// Any name is accepted and becomes an empty scene, where Unity refuses a scene that is not
		/// in the build settings.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Request(new Scene { name = sceneName, buildIndex = -1 }); }

		private static AsyncOperation Request(Scene scene)
		{
			pending = scene;
			AsyncOperation operation = new AsyncOperation { progress = 0.9f };
			pendingOperations.Add(operation);
			return operation;
		}

		/// <summary>At the start of a frame: destroys the old scene's objects, makes the new one active, raises the events.</summary>
		internal static void ApplyPendingLoad()
		{
			if (pending == null || pendingOperations.Any(o => !o.allowSceneActivation))
			{
				return;
			}
			Scene old = active;
			active = pending.Value;
			AsyncOperation[] operations = pendingOperations.ToArray();
			pending = null;
			pendingOperations.Clear();
			foreach (GameObject go in Roots())
			{
				EngineLoop.DestroyNow(go);
			}
			Time.LevelLoaded();
			sceneUnloaded?.Invoke(old);
			activeSceneChanged?.Invoke(old, active);
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
			foreach (AsyncOperation operation in operations)
			{
				operation.Complete();
			}
		}

		internal static GameObject[] Roots()
		{
			return EngineLoop.gameObjects.Where(g => !g.isDestroyed && !g.isAsset && !g.keepOnLoad && g.transform.parent == null).ToArray();
		}

		internal static void ResetScenes()
		{
			active = new Scene { name = "Start", buildIndex = 0 };
			pending = null;
			pendingOperations.Clear();
		}
	}
}
