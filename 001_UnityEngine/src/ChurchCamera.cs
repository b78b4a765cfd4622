/*
 * Moves the church camera to a configured position for each church state. The move is expressed as
 * shiftPosition, an offset that the base LateUpdate adds to the origin. Awake sets the shift for
 * the current state at once and subscribes to state changes. Each change tweens the shift from its
 * current value to the new target over moveDuration. onCameraMove fires with true when a move
 * starts and with false when it finishes. The static instance is set in Awake and cleared in
 * OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChurchCamera : AbstractCamera {
	public static ChurchCamera instance = null;

	[Serializable]
	public struct ChurchCameraPosition {
		[SerializeField] public EChurchState state;
		[SerializeField] public Vector3 position;
	}

	[SerializeField] List<ChurchCameraPosition> positions;
	[SerializeField] float moveDuration = 0.55f;

	public Action<bool, EChurchState> onCameraMove;

	Vector3 shiftPosition = Vector3.zero;
	Coroutine coroutine;

	protected override void Awake() {
		base.Awake();

		ChurchCamera.instance = this;

		var churchState = ChurchController.ChurchState;
		var positionByChurchState = GetPositionByChurchState(churchState);
		// The shift is relative to the origin. With origin (0,0,-10) and a state position
		// (5,0,-10), the shift is (5,0,0), so GetOriginPosition returns (5,0,-10).
		this.shiftPosition = positionByChurchState - this.originPosition;

		ChurchController.onChurchStateChanged += OnChurchStateChanged;
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		ChurchCamera.instance = null;
		ChurchController.onChurchStateChanged -= OnChurchStateChanged;
	}

	public override Vector3 GetOriginPosition() => this.originPosition + this.shiftPosition;

	public override Vector3 GetShakePosition() => Vector3.zero;

	Vector3 GetPositionByChurchState(EChurchState state) {
		// Returns the first entry that matches the state. If no entry matches, it falls back to
		// the origin, which gives a zero shift. positions must be assigned before Awake runs.
		for (var i = 0; i < this.positions.Count; i++) {
			var churchPos = this.positions[i];
			if (churchPos.state == state) return churchPos.position;
		}
		return this.originPosition;
	}

	void OnChurchStateChanged(EChurchState newState) {
		var positionByChurchState = GetPositionByChurchState(newState);
		var dstPos = positionByChurchState - this.originPosition;

		// The new move starts from the current shiftPosition, so an interrupted move continues
		// from wherever it stopped. A stopped coroutine never raises its false callback.
		if (this.coroutine != null) {
			StopCoroutine(this.coroutine);
			this.coroutine = null;
		}
		this.coroutine = StartCoroutine(MoveCoroutine(newState, this.shiftPosition, dstPos));
	}

	IEnumerator MoveCoroutine(EChurchState newState, Vector3 src, Vector3 dest) {

		this.onCameraMove?.Invoke(true, newState);

		var result = new Enumerators.MoveResult((info) => {
			// The mover writes each interpolated value straight into shiftPosition by reference.
			info.Apply(ref this.shiftPosition);
		});
		yield return Enumerators.Move(result, new Enumerators.SpeedInfo(EMoveActionTaskValueType.DURATION, this.moveDuration), src, dest, null, null);
		this.coroutine = null;

		this.onCameraMove?.Invoke(false, newState);
	}

}
