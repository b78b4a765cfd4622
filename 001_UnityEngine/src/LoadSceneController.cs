using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneController : MonoBehaviour
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<LoadSceneController>();

	private static LoadSceneController instance = null;

	public static Action<string> onSceneInstantiated = null;
	public static Action<string> onSceneLoaded = null;

	/// <summary>
	/// What each scene placed: the scenes are not shipped, so their objects are created here
	/// (and from the prefab Resources/Scenes/&lt;SceneName&gt; when a scene's objects hold serialized assets).
	/// </summary>
	private static readonly Dictionary<string, Type[]> sceneObjects = new Dictionary<string, Type[]>
	{
		{ "SceneMenu", new Type[] { typeof(MenuController) } },
		{ "SceneWorldMap", new Type[] { typeof(WorldMapController) } },
		{ "SceneBattle", new Type[] { typeof(BattleHolder), typeof(BattleCamera), typeof(BattleBlackFade) } },
	};

	private void Awake()
	{
		instance = this;
	}

	public static void LoadScene(string sceneName, float delay)
	{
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

		Type[] types;
		if (sceneObjects.TryGetValue(sceneName, out types))
		{
			foreach (Type type in types)
			{
				new GameObject(type.Name).AddComponent(type);
			}
		}
		GameObject scene = Resources.Load<GameObject>("Scenes/" + sceneName);
		if (scene != null)
		{
			Instantiate(scene).name = sceneName;
		}

		if (onSceneInstantiated != null)
		{
			onSceneInstantiated(sceneName);
		}

		yield return null;

		if (onSceneLoaded != null)
		{
			onSceneLoaded(sceneName);
		}
	}
}
