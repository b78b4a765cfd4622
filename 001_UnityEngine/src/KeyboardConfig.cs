/*
 * Keyboard input config that maps action names to key codes and to axis names. Each Add call keeps
 * the first mapping for an action, ignores later duplicates and returns this for chaining.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeyboardConfig : IInputConfig {
	public readonly Dictionary<string, KeyCode> keyCodes = new Dictionary<string, KeyCode>();
	public readonly Dictionary<string, string> axises = new Dictionary<string, string>();

	public EInputType type { get { return EInputType.KEYBOARD; } }

	public KeyboardConfig AddKeyCode(string action, KeyCode keyCode) {
		if (!this.keyCodes.ContainsKey(action)) {
			this.keyCodes.Add(action, keyCode);
		}

		return this;
	}

	public KeyboardConfig AddAxis(string action, string axis) {
		if (!this.axises.ContainsKey(action)) {
			this.axises.Add(action, axis);
		}

		return this;
	}
}
