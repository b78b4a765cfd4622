/*
 * Loads scenes by name through a coroutine on the single instance. After an optional delay and the
 * async load, it instantiates the prefab Resources/Scenes/<name>, named after the scene.
 * onSceneInstantiated fires right after that, and onSceneLoaded one frame later.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneController : MonoBehaviour
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<LoadSceneController>();

	private static LoadSceneController instance = null;

	public static Action<string> onSceneInstantiated = null;
	public static Action<string> onSceneLoaded = null;

	private void Awake()
	{
		instance = this;
	}

	public static void LoadScene(string sceneName, float delay)
	{
		// The coroutine runs on the instance, so it stops if that object is destroyed.
		instance.StartCoroutine(LoadSceneCoroutine(sceneName, delay));
	}

	private static IEnumerator LoadSceneCoroutine(string sceneName, float delay)
	{
		if (delay > 0F)
		{
			yield return new WaitForSeconds(delay);
		}

		logger.Debug("LoadScene: " + sceneName);
		yield return SceneManager.LoadSceneAsync(sceneName);

		// The scenes are not shipped: what a scene placed stands in the prefab Resources/Scenes/<SceneName>.
		GameObject scene = Resources.Load<GameObject>("Scenes/" + sceneName);
		if (scene != null)
		{
			Instantiate(scene).name = sceneName;
		}

		if (onSceneInstantiated != null)
		{
			onSceneInstantiated(sceneName);
		}

		// Waits one frame so the instantiated objects are set up before onSceneLoaded listeners
		// run.
		yield return null;

		if (onSceneLoaded != null)
		{
			onSceneLoaded(sceneName);
		}
	}
}
