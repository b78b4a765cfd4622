using UnityEngine;

public class GamepadButton {
	public KeyCode keycode { get; private set; }

	/// <summary>
	/// Chooses the key code once, at construction, by the platform the game is running on.
	/// </summary>
	public GamepadButton(KeyCode win, KeyCode macos, KeyCode linux) {
		switch (Application.platform) {
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXEditor:
				this.keycode = macos;
				break;
			case RuntimePlatform.LinuxPlayer:
			case RuntimePlatform.LinuxEditor:
				this.keycode = linux;
				break;
			// Any platform not listed above, Windows included, gets the win code.
			default:
				this.keycode = win;
				break;
		}
	}
}
