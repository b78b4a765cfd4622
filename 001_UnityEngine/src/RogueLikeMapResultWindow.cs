/*
 * Shows a lazily loaded singleton window with the outcome of a rogue-like map run, then switches
 * to the world map on the first key press. ShowWindow stores the result before showing, so OnShow
 * can convert it and hand it to the result object built in OnAwake.
 */
using System;
using UnityEngine;
using WellFired;

public class RogueLikeMapResultWindow : BaseWindow {
	private static bool initialized;
	private static RogueLikeMapResultWindow _instance = null;
	
	private static RogueLikeMapResultWindow instance {
		get {
			// The flag stops a reload after the first load; only DestroyWindow clears it, and the
			// next access then loads a fresh window.
			if (_instance == null && !initialized) {
				_instance = WindowsManager.LoadAndGet<RogueLikeMapResultWindow>();
				initialized = true;
			}
			return _instance;
		}
	}
	
	public static bool IsInitialized {
		get {
			return initialized;
		}
	}
	
	public static bool IsVisible {
		get {
			return initialized && _instance.visible;
		}
	}
	
	[SerializeField]
	private ResultObject resultObjectPrefab;
	
	private ResultObject resultObject;
	
	private ERogueLikeResult result;
	
	protected override void OnAwake() {
		base.OnAwake();
		
		if (resultObjectPrefab != null) {
			if (resultObject != null) {
				resultObject.DestroySelf();
				resultObject = null;
			}
			
			resultObject = Instantiate(resultObjectPrefab);
			// Parents the result object under container when set, else under the window itself; it
			// stays hidden until OnShow.
			resultObject.SetupScript(container != null ? container : transform);
			resultObject.Hide();
		}
	}
	
	public static void ShowWindow(ERogueLikeResult result) {
		instance.result = result;
		instance.ShowNow();
	}
	
	public static void HideWindow() {
		instance.HideNow();
	}
	
	public static void DestroyWindow() {
		if (initialized) {
			initialized = false;
			instance.DestroyNow();
			_instance = null;
		}
	}
	
	private EResultType ConvertBattleResultType(ERogueLikeResult resultType) {
		switch (resultType) {
			case ERogueLikeResult.VICTORY:	return EResultType.VICTORY;
			case ERogueLikeResult.DEFEAT:	return EResultType.DEFEAT;
			case ERogueLikeResult.FLEE:		return EResultType.FLEE;
			// Any other value throws, so OnShow fails before the result object is shown.
			default: throw new Exception("unknown resultType=" + resultType);
		}
	}
	
	protected override void OnShow() {
		EResultType resultType = ConvertBattleResultType(result);

		if (resultObject != null) {
			resultObject.Show(resultType);
		}
	}
	
	protected override void OnHide() {}
	
	/// <summary>
	/// Keeps the world map state change to a single request; nothing in this class resets it, so it
	/// fires once per window instance.
	/// </summary>
	private bool isAnyKeyPressed;

	protected override void OnUpdate() {
		if (!isAnyKeyPressed && UniversalInput.anyKeyDown) {
			isAnyKeyPressed = true;
			GlobalSequenceController.ChangeState(EmptyGlobalStateData.WORLD_MAP);
		}
	}
}
