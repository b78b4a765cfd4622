/*
 * Coroutine helpers for timed movement and for interpolating values. SpeedInfo turns a speed or a
 * fixed duration into a move time. Move steps a point linearly from start to end each frame, can
 * lift y by a trajectory curve and set a z rotation from a rotation curve, and reports each step
 * as a MoveInfo to a transform, a MoveResult or a callback. The LerpCoroutine overloads drive a
 * struct value with a caller-supplied lerp function. Move and both LerpCoroutine overloads end by
 * reporting the exact end value.
 */
using System;
using UnityEngine;

public static class Enumerators {
	// === Members === //
	private const float MOVE_DEFAULT_SPEED = 3.75f;

	// === Types === //
	public struct SpeedInfo {
		public EMoveActionTaskValueType valueType;
		public float value;

		public SpeedInfo(EMoveActionTaskValueType valueType, float value) {
			this.valueType = valueType;
			this.value = value;
		}

		public float CalculateDuration(Vector3 from, Vector3 to) {
			return CalculateDuration(Vector3.Distance(to, from));
		}

		public float CalculateDuration(float distance) {
			switch (valueType) {
				case EMoveActionTaskValueType.SPEED:
					// A non-positive speed falls back to the default. Example: a distance of 7.5
					// at speed 0 takes 7.5 / 3.75 = 2 seconds.
					var queryValue = (value > 0) ? value : MOVE_DEFAULT_SPEED;
					return distance / queryValue;
				case EMoveActionTaskValueType.DURATION:
					// DURATION ignores distance entirely.
					return value;
				default:
					// Any other value type gives 0, so Move jumps straight to the end point.
					return 0;
			}
		}
	}

	// === Move === //
	public struct MoveInfo {
		public Vector3 position;
		/// <summary>
		/// When false, Apply leaves the target's rotation untouched.
		/// </summary>
		public bool rotationAvailable;
		public Quaternion rotation;

		public MoveInfo(Vector3 position) {
			this.position = position;
			this.rotationAvailable = false;
			this.rotation = Quaternion.identity;
		}

		public MoveInfo(Vector3 position, bool rotationAvailable, Quaternion rotation) {
			this.position = position;
			this.rotationAvailable = rotationAvailable;
			this.rotation = rotation;
		}

		public void Apply(Transform target) {
			if (target == null) {
				return;
			}
			target.position = position;
			if (rotationAvailable) {
				target.rotation = rotation;
			}
		}

		public void Apply(ref Vector3 target) {
			target = position;
		}

		public void Apply(ref Quaternion target) {
			if (rotationAvailable) {
				target = rotation;
			}
		}
	}
		
	public class MoveResult {
		/// <summary>
		/// Keeps the last reported step, so it can still be read after the coroutine ends.
		/// </summary>
		public MoveInfo result;
		public Action<MoveInfo> callback;

		public MoveResult(Action<MoveInfo> callback) {
			this.callback = callback;
		}			

		public void Execute() {
			if (callback != null) {
				callback(result);
			}
		}
	}

	public static System.Collections.IEnumerator Move(MoveResult result, SpeedInfo speedInfo, Vector3 from, Vector3 to, AnimationCurve trajectoryCurve = null, AnimationCurve rotationCurve = null) {
		return Move(info => {
			result.result = info;			
			result.Execute();
		}, speedInfo, from, to, trajectoryCurve, rotationCurve);
	}

	public static System.Collections.IEnumerator Move(this Transform transform, SpeedInfo speedInfo, Vector3 from, Vector3 to, AnimationCurve trajectoryCurve = null, AnimationCurve rotationCurve = null) {
		return Move(info => info.Apply(transform), speedInfo, from, to, trajectoryCurve, rotationCurve);
	}

	private static System.Collections.IEnumerator Move(Action<MoveInfo> callback, SpeedInfo speedInfo, Vector3 from, Vector3 to, AnimationCurve trajectoryCurve = null, AnimationCurve rotationCurve = null) {
		// With a null callback the coroutine ends at once and nothing moves.
		if (callback != null) {
			var curTime = 0.0f;
			var duration = speedInfo.CalculateDuration(from, to);
			while(true) {
				if (curTime < duration) {
					// The curves are sampled at this normalized time in [0,1), not in seconds.
					// Example: duration 2 and curTime 0.5 give 0.25.
					var lerp = curTime / duration; 
					var newPosition = Vector3.Lerp(from, to, lerp);
					if (trajectoryCurve != null) {
						newPosition.y += trajectoryCurve.Evaluate(lerp);
					}
					var newRotationAvailable = false;
					var newRotation = Quaternion.identity;
					if (rotationCurve != null) {
						newRotationAvailable = true;
						newRotation = Quaternion.Euler(0, 0, rotationCurve.Evaluate(lerp));
					}
					callback(new MoveInfo(newPosition, newRotationAvailable, newRotation));
					// Time advances before the yield, so the lerp-0 step is shown for a full
					// frame.
					curTime += Time.deltaTime;
					yield return null;
				} else {
					// The final step snaps exactly to the end point with no trajectory offset.
					// Rotation comes from the curve's last key time, which need not be 1.
					var newPosition = to;
					var newRotationAvailable = false;
					var newRotation = Quaternion.identity;
					if (rotationCurve != null && rotationCurve.length > 0) {
						newRotationAvailable = true;
						newRotation = Quaternion.Euler(0, 0, rotationCurve.Evaluate(rotationCurve[rotationCurve.length-1].time));
					}
					callback(new MoveInfo(newPosition, newRotationAvailable, newRotation));
					break;
				}
			}			
		}
	}

	// === Lerp === //
	public static System.Collections.IEnumerator LerpCoroutine<T>(IConstantValue<T> value, T src, T dest, float duration, Func<T,T,float,T> lerp) where T: struct {
		// A null lerp ends at once and leaves the value unchanged. A duration of 0 or less sets
		// dest on the first step.
		if (lerp != null) {
			var curTime = 0.0f;
			while(true) {
				if (curTime < duration) {
					value.dynamicValue = lerp(src, dest, curTime / duration);
					yield return null;
					curTime += Time.deltaTime;
				} else {
					value.dynamicValue = dest;
					break;
				}
			}			
		}
	}

	/// <summary>
	/// Same stepping as the overload above, but each value goes to the callback; a null callback
	/// still runs the timing.
	/// </summary>
	public static System.Collections.IEnumerator LerpCoroutine<T>(T src, T dest, float duration, Func<T,T,float,T> lerp, Action<T> callback) where T: struct {
		if (lerp != null) {
			var curTime = 0.0f;
			while(true) {
				if (curTime < duration) {
					var val = lerp(src, dest, curTime / duration);
					if (callback != null) {
						callback(val);
					}
					yield return null;
					curTime += Time.deltaTime;
				} else {
					if (callback != null) {
						callback(dest);
					}
					break;
				}
			}			
		}
	}
}
