/*
 * Battle camera kept in a static instance so the static calls can reach it. Its origin is offset
 * by the static ShiftPosition. StartShake stores an end time and radius, which GetShakePosition
 * turns into a fresh random offset on each call until that time. ChangeSize lerps the orthographic
 * size in a coroutine and first stops any earlier size coroutine.
 */
using System.Collections;
using UnityEngine;

// The battle camera: shifted by the room's settings, zooms on abilities and shakes on hits.
public class BattleCamera : AbstractCamera
{
	public static BattleCamera instance = null;
	public static Vector3 ShiftPosition = Vector3.zero;
	public static float ZoomSize = 4.5f;
	public static float ZoomDuration = 0.35f;

	private float shakeEndTime;
	private float shakeRadius;
	private Coroutine sizeCoroutine;

	protected override void Awake()
	{
		base.Awake();
		instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Only the current instance clears the static field, so a newer camera's Awake is not
		// undone.
		if (instance == this)
		{
			instance = null;
		}
	}

	public override Vector3 GetOriginPosition()
	{
		return originPosition + ShiftPosition;
	}

	public override Vector3 GetShakePosition()
	{
		return Time.time < shakeEndTime ? new Vector3(Random.Range(-shakeRadius, shakeRadius), Random.Range(-shakeRadius, shakeRadius), 0f) : Vector3.zero;
	}

	public void StartShake(float duration, float radius)
	{
		shakeEndTime = Time.time + duration;
		shakeRadius = radius;
	}

	public static void ChangeSize(float size, float duration)
	{
		if (instance != null && instance.cam != null)
		{
			if (instance.sizeCoroutine != null)
			{
				instance.StopCoroutine(instance.sizeCoroutine);
			}
			instance.sizeCoroutine = instance.StartCoroutine(instance.SizeCoroutine(size, duration));
		}
	}

	public static void ResetSize(float duration)
	{
		if (instance != null)
		{
			ChangeSize(instance.originCameraSize, duration);
		}
	}

	private IEnumerator SizeCoroutine(float size, float duration)
	{
		float from = cam.orthographicSize;
		// Example: going from 5 to 4.5 over 0.35 s passes 4.75 near 0.175 s. The line after the
		// loop sets the exact target, and a duration of 0 sets it at once.
		for (float time = 0f; time < duration; time += Time.deltaTime)
		{
			cam.orthographicSize = Mathf.Lerp(from, size, time / duration);
			yield return null;
		}
		cam.orthographicSize = size;
		sizeCoroutine = null;
	}
}
