/*
 * Maps the mouse position to a camera shift target every frame, and eases toward that target, or
 * toward zero while stopCalculate is set, each time CalculatePosition is called.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraMoveToMouse : MonoBehaviour {
	public Vector3 value { get; private set; }

	public bool stopCalculate;
	[SerializeField] Vector3 shiftOffset = new Vector3(1, 1, 0);
	[SerializeField] float shiftSpeed = 10;
	Vector3 lastValue = Vector3.zero;

	void Update() {
		Vector2 mousePos = UniversalInput.mousePosition;
		// Clamped then centred: the screen centre gives 0 and the edges give ±0.5, so the default
		// offset yields shifts within ±0.5.
		float x = Mathf.Clamp01(mousePos.x / Screen.width) - 0.5f;
		float y = Mathf.Clamp01(mousePos.y / Screen.height) - 0.5f;
		value = new Vector3() { x = x * shiftOffset.x, y = y * shiftOffset.y, z = 0 };
	}

	public Vector3 CalculatePosition(float deltaTime) {
		// Lerp clamps t to 1, so deltaTime 0.1 at speed 10 snaps straight to the target.
		lastValue = Vector3.Lerp(lastValue, stopCalculate ? Vector3.zero : value, deltaTime * shiftSpeed);
		return lastValue;
	}
}
