// Stands in for Unity's engine: Input with no device; the host may press keys, move axes and the mouse through the setters.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27, A = 97, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, T = 116, Mouse0 = 323, Mouse1 = 324,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
		JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
	}

	public static class Input
	{
		private static readonly Dictionary<KeyCode, bool> held = new Dictionary<KeyCode, bool>();
		private static readonly Dictionary<KeyCode, int> changedFrame = new Dictionary<KeyCode, int>();
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }
		public static bool anyKey { get { return held.ContainsValue(true); } }

		/// <summary>The host presses or releases a key (or mouse button Mouse0..); Down/Up read true during the next frame.</summary>
		public static void SetKey(KeyCode key, bool pressed)
		{
			held[key] = pressed;
			changedFrame[key] = Time.frameCount + 1;
		}

		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		public static bool GetKey(KeyCode key) { return held.TryGetValue(key, out bool down) && down; }
		public static bool GetKeyDown(KeyCode key) { return GetKey(key) && changedFrame[key] == Time.frameCount; }
		public static bool GetKeyUp(KeyCode key) { return !GetKey(key) && changedFrame.TryGetValue(key, out int frame) && frame == Time.frameCount; }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0f; }
		/// <summary>
		/// Returns the same value as GetAxis, since host-set axes get no smoothing here; in Unity,
		/// GetAxis is smoothed and only GetAxisRaw is not.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static string[] GetJoystickNames() { return new string[0]; }

		internal static void ResetInput()
		{
			held.Clear();
			changedFrame.Clear();
			axes.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
