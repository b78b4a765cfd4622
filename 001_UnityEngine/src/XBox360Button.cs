/*
 * Gamepad button tagged with its Xbox 360 identity; the base keeps only the first key code.
 */
using UnityEngine;

public class XBox360Button : GamepadButton {
	public EXbox360Button xbox360Button { get; private set; }

	public XBox360Button(EXbox360Button xbox360button,KeyCode win, KeyCode macos, KeyCode linux) : base(win, macos, linux) {
		this.xbox360Button = xbox360button;
	}
}
