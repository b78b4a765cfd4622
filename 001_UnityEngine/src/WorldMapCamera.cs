using System;
using System.Collections;
using UnityEngine;

/// <summary> The world map's camera: observes the whole map or flies to a location to show it in detail. </summary>
public class WorldMapCamera : AbstractCamera
{
	private static WorldMapCamera instance = null;

	public static Action<EWorldMapCameraState> onStateChanged = null;

	public static EWorldMapCameraState state { get; private set; }

	[SerializeField]
	private float flyDuration = 0.5f;

	private Vector3 shiftPosition = Vector3.zero;

	protected override void Awake()
	{
		base.Awake();
		instance = this;
		state = EWorldMapCameraState.OBSERVE;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (instance == this)
		{
			instance = null;
			state = EWorldMapCameraState.OBSERVE;
		}
	}

	public override Vector3 GetOriginPosition() => originPosition + shiftPosition;

	public override Vector3 GetShakePosition() => Vector3.zero;

	/// <summary> Flies back to observe the map; false while flying. </summary>
	public static bool FlyObserve()
	{
		if (instance == null || state == EWorldMapCameraState.OBSERVE)
		{
			return true;
		}
		return instance.Fly(Vector3.zero, EWorldMapCameraState.OBSERVE, null);
	}

	/// <summary> Flies to the world position and runs the callback there; false while flying. </summary>
	public static bool FlyDetailed(Vector3 worldPosition, Action callback)
	{
		if (instance == null)
		{
			if (callback != null)
			{
				callback();
			}
			return true;
		}
		Vector3 shift = worldPosition - instance.originPosition;
		shift.z = 0f;
		return instance.Fly(shift, EWorldMapCameraState.DETAILED, callback);
	}

	private bool Fly(Vector3 destShift, EWorldMapCameraState destState, Action callback)
	{
		if (state == EWorldMapCameraState.FLYING)
		{
			return false;
		}
		StartCoroutine(FlyCoroutine(destShift, destState, callback));
		return true;
	}

	private IEnumerator FlyCoroutine(Vector3 destShift, EWorldMapCameraState destState, Action callback)
	{
		ChangeState(EWorldMapCameraState.FLYING);
		var result = new Enumerators.MoveResult((info) => { info.Apply(ref shiftPosition); });
		yield return Enumerators.Move(result, new Enumerators.SpeedInfo(EMoveActionTaskValueType.DURATION, flyDuration), shiftPosition, destShift, null, null);
		ChangeState(destState);
		if (callback != null)
		{
			callback();
		}
	}

	private static void ChangeState(EWorldMapCameraState newState)
	{
		state = newState;
		if (onStateChanged != null)
		{
			onStateChanged(newState);
		}
	}
}
