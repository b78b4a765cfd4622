/*
 * Wraps a joystick key code, keeping only the win code passed in.
 */
using UnityEngine;

public class GamepadButton {
	public KeyCode keycode { get; private set; }

	public GamepadButton(KeyCode win, KeyCode macos, KeyCode linux) {
		this.keycode = win;
	}
}
