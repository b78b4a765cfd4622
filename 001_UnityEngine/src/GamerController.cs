using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary> The gamer profiles: loads the slots, selects, creates and deletes one, saves the selected one. </summary>
public class GamerController : MonoBehaviour
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<GamerController>();

	public const int GAMERS_COUNT = 3;

	[SerializeField]
	private float saveIndicatorDuration = 1f;

	private static GamerController instance = null;

	private readonly Gamer[] gamers = new Gamer[GAMERS_COUNT];
	private int selectedIdx = -1;

	public static Action<int> onSelected;
	public static Action<int> onDeselected;
	public static Action<float> onSaveStarted;
	public static Action onSaveFinished;

	public static Gamer gamer { get { return (instance != null && instance.selectedIdx >= 0) ? instance.gamers[instance.selectedIdx] : null; } }
	public static bool isSelected { get { return gamer != null; } }
	public static int selectedGamerIdx { get { return instance != null ? instance.selectedIdx : -1; } }

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this);
	}

	// Unity quits without a state change: what the gamer did since the last one is written now.
	private void OnApplicationQuit()
	{
		FlushToFileInternal();
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	#region Static facade
	public static void Load()
	{
		if (instance == null) { return; }
		instance.LoadInternal();
	}

	/// <summary> The profile in a slot (0..GAMERS_COUNT-1); its gamerInfo.isCreated tells whether it was ever played. </summary>
	public static Gamer GetGamer(int idx)
	{
		return (instance != null && idx >= 0 && idx < GAMERS_COUNT) ? instance.gamers[idx] : null;
	}

	/// <summary> Selects a slot, creating its profile if new. </summary>
	public static bool Select(int idx)
	{
		if (instance == null) { return false; }
		return instance.SelectInternal(idx);
	}

	public static void Deselect()
	{
		if (instance == null) { return; }
		instance.DeselectInternal();
	}

	/// <summary> Deletes a slot's saves and leaves it empty. </summary>
	public static void Delete(int idx)
	{
		if (instance == null) { return; }
		instance.DeleteInternal(idx);
	}

	public static bool FlushToFile()
	{
		if (instance == null) { return false; }
		return instance.FlushToFileInternal();
	}
	#endregion

	#region Private functions
	private void LoadInternal()
	{
		selectedIdx = -1;
		for (int i = 0; i < GAMERS_COUNT; i++)
		{
			gamers[i] = LoadGamer(i);
		}
		logger.Info("Load: " + Array.FindAll(gamers, x => x.gamerInfo.isCreated).Length + " of " + GAMERS_COUNT + " gamer slots created");
	}

	private static Gamer LoadGamer(int idx)
	{
		Gamer result = new Gamer(idx + 1);
		result.Load();
		return result;
	}

	private bool SelectInternal(int idx)
	{
		if (idx < 0 || idx >= GAMERS_COUNT || gamers[idx] == null)
		{
			logger.Error("Select: no gamer in slot " + idx);
			return false;
		}
		if (idx == selectedIdx)
		{
			return true;
		}
		DeselectInternal();

		selectedIdx = idx;
		gamers[idx].CreateOrUpdate();
		gamers[idx].gamerInfo.StartSession();
		FlushToFileInternal();

		if (onSelected != null)
		{
			onSelected(idx);
		}
		return true;
	}

	private void DeselectInternal()
	{
		if (selectedIdx < 0)
		{
			return;
		}
		FlushToFileInternal();

		int idx = selectedIdx;
		selectedIdx = -1;
		if (onDeselected != null)
		{
			onDeselected(idx);
		}
	}

	private void DeleteInternal(int idx)
	{
		if (idx < 0 || idx >= GAMERS_COUNT)
		{
			return;
		}
		if (idx == selectedIdx)
		{
			DeselectInternal();
		}
		// the folder Gamer saves a slot in
		string path = Utils.GetApplicationPath() + "Saves/Player0" + (idx + 1);
		if (Directory.Exists(path))
		{
			Directory.Delete(path, true);
		}
		gamers[idx] = LoadGamer(idx);
	}

	// Counts the play time since the last save, then writes what changed.
	private bool FlushToFileInternal()
	{
		Gamer current = gamer;
		if (current == null)
		{
			return false;
		}
		if (current.gamerInfo.EndSession())
		{
			current.Save(ELoadInfoMask.GAMER);
		}
		current.gamerInfo.StartSession();

		if (!current.FlushToFile())
		{
			return false;
		}
		if (onSaveStarted != null)
		{
			onSaveStarted(saveIndicatorDuration);
		}
		StartCoroutine(SaveFinished());
		return true;
	}

	private IEnumerator SaveFinished()
	{
		yield return new WaitForSeconds(saveIndicatorDuration);
		if (onSaveFinished != null)
		{
			onSaveFinished();
		}
	}
	#endregion
}
