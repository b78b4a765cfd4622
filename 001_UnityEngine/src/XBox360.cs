/*
 * Button and axis definitions for an Xbox 360 controller. Each Button constant carries its
 * EXbox360Button value and key codes for three platforms, but its keycode uses only the first of
 * them, and so does the lookup by key code. Two dictionaries index the buttons by enum value and
 * by key code.
 */
using System.Collections.Generic;
using UnityEngine;

public static class XBox360 {
	public class Button {

		/// <summary>
		/// Static fields initialize in text order, so these constants must stay above the
		/// dictionaries, which read them.
		/// </summary>
		public static readonly XBox360Button A = new XBox360Button(EXbox360Button.A, KeyCode.JoystickButton0, KeyCode.JoystickButton16, KeyCode.JoystickButton0);
		public static readonly XBox360Button B = new XBox360Button(EXbox360Button.B, KeyCode.JoystickButton1, KeyCode.JoystickButton17, KeyCode.JoystickButton1);
		public static readonly XBox360Button X = new XBox360Button(EXbox360Button.X, KeyCode.JoystickButton2, KeyCode.JoystickButton18, KeyCode.JoystickButton2);
		public static readonly XBox360Button Y = new XBox360Button(EXbox360Button.Y, KeyCode.JoystickButton3, KeyCode.JoystickButton19, KeyCode.JoystickButton3);
		public static readonly XBox360Button LEFT_BUMPER = new XBox360Button(EXbox360Button.LEFT_BUMPER, KeyCode.JoystickButton4, KeyCode.JoystickButton13, KeyCode.JoystickButton4);
		public static readonly XBox360Button RIGHT_BUMPER = new XBox360Button(EXbox360Button.RIGHT_BUMPER, KeyCode.JoystickButton5, KeyCode.JoystickButton14, KeyCode.JoystickButton5);
		public static readonly XBox360Button BACK = new XBox360Button(EXbox360Button.BACK, KeyCode.JoystickButton6, KeyCode.JoystickButton10, KeyCode.JoystickButton6);
		public static readonly XBox360Button START = new XBox360Button(EXbox360Button.START, KeyCode.JoystickButton7, KeyCode.JoystickButton9, KeyCode.JoystickButton7);
		public static readonly XBox360Button LEFT_STICK_CLICK = new XBox360Button(EXbox360Button.LEFT_STICK_CLICK, KeyCode.JoystickButton8, KeyCode.JoystickButton11, KeyCode.JoystickButton9);
		public static readonly XBox360Button RIGHT_STICK_CLICK = new XBox360Button(EXbox360Button.RIGHT_STICK_CLICK, KeyCode.JoystickButton9, KeyCode.JoystickButton12, KeyCode.JoystickButton10);
		private static readonly Dictionary<EXbox360Button, XBox360Button> dictByXbox360 = new Dictionary<EXbox360Button, XBox360Button>() {
					{ A.xbox360Button, A },
					{ B.xbox360Button, B },
					{ X.xbox360Button, X },
					{ Y.xbox360Button, Y },
					{ LEFT_BUMPER.xbox360Button, LEFT_BUMPER },
					{ RIGHT_BUMPER.xbox360Button, RIGHT_BUMPER },
					{ BACK.xbox360Button, BACK },
					{ START.xbox360Button, START },
					{ LEFT_STICK_CLICK.xbox360Button, LEFT_STICK_CLICK },
					{ RIGHT_STICK_CLICK.xbox360Button, RIGHT_STICK_CLICK }
				};
		/// <summary>
		/// A collection initializer calls Add, which throws on a repeated key, so every button's
		/// first key code must differ; JoystickButton0 to JoystickButton9 do.
		/// </summary>
		private static readonly Dictionary<KeyCode, XBox360Button> dictByKeyCode = new Dictionary<KeyCode, XBox360Button>() {
					{ A.keycode, A },
					{ B.keycode, B },
					{ X.keycode, X },
					{ Y.keycode, Y },
					{ LEFT_BUMPER.keycode, LEFT_BUMPER },
					{ RIGHT_BUMPER.keycode, RIGHT_BUMPER },
					{ BACK.keycode, BACK },
					{ START.keycode, START },
					{ LEFT_STICK_CLICK.keycode, LEFT_STICK_CLICK },
					{ RIGHT_STICK_CLICK.keycode, RIGHT_STICK_CLICK }
				};

		/// <summary>
		/// Returns null for a key code that is not one of these buttons' first codes.
		/// </summary>
		public static XBox360Button GetXBox360Button(KeyCode keyCode) {
			return dictByKeyCode.ContainsKey(keyCode) ? dictByKeyCode[keyCode] : null;
		}
	}
	public class Axis {
		/// <summary>
		/// Both stick axes use the same input axis name on every platform.
		/// </summary>
		public static readonly GamepadAxis LEFT_STICK_X = new GamepadAxis("Horizontal", "Horizontal", "Horizontal");
		public static readonly GamepadAxis LEFT_STICK_Y = new GamepadAxis("Vertical", "Vertical", "Vertical");
	}
}
