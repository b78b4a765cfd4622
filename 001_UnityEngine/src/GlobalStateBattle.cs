/*
 * Runs a battle as one global state. Activation loads the battle scene. Once the scene's objects
 * exist, it adds the configured battle prefab under the scene's BattleHolder and creates a
 * BattleController with the battle info. After the scene has loaded, it queues entity and window
 * preloads on BattleController.Preloader and marks itself ACTIVE when they finish. It then shows
 * the HUD and counts the activation in saved stats. Deactivation tears down the battle windows,
 * and the save is flushed to file.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;


public class GlobalStateBattle : AbstractGlobalState
{
	public override EGlobalStateType id { get { return EGlobalStateType.BATTLE; } }


	private BattleGlobalStateData stateData;


	public GlobalStateBattle()
	{
	}


	public override void OnActivating(IGlobalStateData stateData)
	{
		// Kept until OnDeactivated clears it, because both scene callbacks read it after this
		// method returns.
		this.stateData = stateData as BattleGlobalStateData;

		// Both handlers unsubscribe themselves on their first call. Each therefore runs once per
		// activation and does not fire for scenes loaded later by other states.
		LoadSceneController.onSceneInstantiated += OnBattleSceneInstantiated;
		LoadSceneController.onSceneLoaded += OnBattleSceneLoaded;
		LoadSceneController.LoadScene("SceneBattle", 0F);
	}


	private void OnBattleSceneInstantiated(string sceneName)
	{
		LoadSceneController.onSceneInstantiated -= OnBattleSceneInstantiated;

		BattleHolder battleHolder = UnityEngine.Object.FindObjectOfType<BattleHolder>();
		if (battleHolder != null)
		{
			if (!String.IsNullOrEmpty(stateData.prefabName))
			{
				GameObject battlePrefab = Resources.Load<GameObject>(stateData.prefabName);
				if (battlePrefab != null)
				{
					GameObject battleObject = UnityEngine.Object.Instantiate<GameObject>(battlePrefab);
					battleHolder.Add(battleObject);
				}
			}
			else
			{
				logger.Error("battlePrefabName is null");
			}
		}
		else
		{
			logger.Error("Can't find " + TypeOf<BattleHolder>.Name + " on scene " + SceneManager.GetActiveScene().name);
		}

		// This runs even when the holder or the prefab is missing, so a controller carrying the
		// battle info exists after this callback either way.
		BattleController battleController = new GameObject(TypeOf<BattleController>.Name).AddComponent<BattleController>();
		battleController.SetBattleInfo(stateData.battleInfo);
	}


	private void OnBattleSceneLoaded(string sceneName)
	{
		LoadSceneController.onSceneLoaded -= OnBattleSceneLoaded;


		BattleController.Preloader.Add(new PreloaderTaskForEntity<VFXEntity>(
			GameDictionaries.GetAllDictionaryObjects<int, VFXEntity>(),
			delegate(VFXEntity entity) { return entity.PrefabName; })
		);

		BattleController.Preloader.Add(new PreloaderTaskForEntity<ProjectileEntity>(
			GameDictionaries.GetAllDictionaryObjects<int, ProjectileEntity>(),
			delegate(ProjectileEntity entity) { return entity.PrefabName; })
		);

		BattleController.Preloader.Add(new PreloaderTaskForEntity<CharacterEntity>(
			GameDictionaries.GetCharacterEntitiesByLevel(1),
			delegate(CharacterEntity entity) { return entity.PrefabName; })
		);

		BattleController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<PopupWindow>.Raw));
		BattleController.Preloader.Add(new PreloaderTaskForWindow(TypeOf<TutorialWindow>.Raw));


		BattleController.Preloader.Preload(delegate() { ChangeActiveType(EGlobalStateActivateType.ACTIVE); });
	}


	public override void OnActivated()
	{
		BattleHUDWindow.ShowWindow();

		GamerController.gamer.statsInfo.STATES_ACTIVATED[id].Increment();
		GamerController.gamer.Save(ELoadInfoMask.STATS, -1);
	}


	public override void OnDeactivating()
	{
		// Time.timeScale is global in Unity and survives scene changes, so it is set back to
		// normal speed before the next state starts.
		Time.timeScale = 1F;

		BattleHUDWindow.DestroyWindow();
		BattleResultWindow.DestroyWindow();

		TutorialWindow.DestroyWindow();
		PopupWindow.DestroyWindow();
		DialogueWindow.DestroyWindow();
		SettingsWindow.DestroyWindow();
		PauseWindow.DestroyWindow();

		ChangeActiveType(EGlobalStateActivateType.DEACTIVE);
	}


	public override void OnDeactivated()
	{
		stateData = null;

		GamerController.FlushToFile();
	}
}
