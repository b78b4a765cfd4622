/*
 * Gamepad config with its button type fixed to XBox360Button; arguments pass straight through.
 */
using UnityEngine;

public class XBox360Config : GamepadConfig<XBox360Button> {
	public XBox360Config(GamepadSensitivity sensitivity, string xAxis, string yAxis, IGamepadCursor cursor) : base(sensitivity, xAxis, yAxis, cursor) { }
}
