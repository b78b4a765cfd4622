/*
 * Moves the menu background between two serialized positions: bottom while a gamer is selected,
 * top otherwise. It is placed instantly on Awake, and each later selection change eases it over
 * moveDuration seconds with a sine curve. Only one move coroutine runs at a time, and a new move
 * cancels the running one and starts from wherever the background is.
 */
using System;
using System.Collections;
using UnityEngine;

public class MenuBackground : MonoBehaviour
{
	public enum EMenuBackgroundPosition : byte
	{
		TOP = 0,
		BOTTOM = 1
	}
	
	[SerializeField]
	private Vector3 topPosition;

	[SerializeField]
	private Vector3 bottomPosition;

	private Coroutine coroutine;
	
	[SerializeField]
	private float moveDuration = 0.25f;

    private void Awake ()
	{
		// The start position is set without animation so that it matches the selection state at
		// load.
		transform.position = GetPosition(GamerController.isSelected ?
			EMenuBackgroundPosition.BOTTOM :
			EMenuBackgroundPosition.TOP);
		GamerController.onSelected += OnGamerSelected;
		GamerController.onDeselected += OnGamerDeselected;
	}

	private void OnDestroy()
	{
		GamerController.onSelected -= OnGamerSelected;
		GamerController.onDeselected -= OnGamerDeselected;
		CancelMove();
	}

	private void OnGamerSelected(int idx)
	{
		Move(EMenuBackgroundPosition.BOTTOM, moveDuration);
	}
	
	private void OnGamerDeselected(int idx)
	{
		Move(EMenuBackgroundPosition.TOP, moveDuration);
	}
	
	private void CancelMove()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
			coroutine = null;
		}
	}

	private void Move(EMenuBackgroundPosition newPos, float duration)
	{
		CancelMove();
		// The coroutine reads transform.position when it begins, so an interrupted move continues
		// from its midpoint with no jump.
		coroutine = StartCoroutine(MoveCoroutine(newPos, duration));
	}

	private IEnumerator MoveCoroutine(EMenuBackgroundPosition newPos, float duration)
	{
		float curTime = 0;

		Vector3 curPosition = transform.position;
		Vector3 destPosition = GetPosition(newPos);

		while (true)
		{
			if (curTime < duration)
			{
				float lerp = curTime / duration;
				// Sine of pi/2 times progress eases out: at half the time, 0.5 gives about 0.707
				// of the distance.
				float sinePart = Mathf.Sin(Mathf.PI / 2 * lerp);
				transform.position = Vector3.Lerp(curPosition, destPosition, sinePart);
				// Time advances after the position is set, so the first frame stays at the start.
				// A duration of zero or less goes straight to the final snap.
				curTime += Time.deltaTime;
				yield return null;
			}
			else
			{
				// The last interpolated frame falls short of 1, so the background is snapped
				// exactly onto the destination.
				transform.position = destPosition;
				break;
			}	
		}		
	}
	
	private Vector3 GetPosition(EMenuBackgroundPosition pos)
	{
		switch (pos)
		{
			case EMenuBackgroundPosition.TOP:
				return topPosition;
			case EMenuBackgroundPosition.BOTTOM:
				return bottomPosition;
			default:
				throw new Exception("unknown pos type " + pos);
		}
	}
}
