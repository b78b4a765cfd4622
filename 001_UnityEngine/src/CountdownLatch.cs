/*
 * Measures real time between Watch and Cancel. Continue returns the elapsed seconds and restarts
 * timing at once. Watch while already running returns false, and so does Cancel while idle, which
 * also reports -1.
 */
using UnityEngine;

public struct CountdownLatch {
	public float time;

	private bool isWatching;

	public bool Watch() {
		if(isWatching) {
			return false;
		}
		time = Time.realtimeSinceStartup;
		isWatching = true;
		return true;
	}

	public bool Cancel(out float result) {
		result = -1f;
		if(!isWatching) {
			return false;
		}
		result = Time.realtimeSinceStartup - time;
		isWatching = false;
		return true;
	}

	public bool Continue(out float result) {
		bool cancelRes = Cancel(out result);
		if(!cancelRes) {
			return false;
		}
		return Watch();
	}
}
