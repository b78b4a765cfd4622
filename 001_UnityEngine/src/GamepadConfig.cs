/*
 * Generic gamepad input config. The constructor sets the sensitivity, the cursor and the names of
 * the two pointer axes once. Action-to-button and action-to-axis maps are then filled through
 * chained Add calls.
 */
using System.Collections.Generic;

public class GamepadConfig<T> : IInputConfig where T : GamepadButton {
	public GamepadSensitivity sensitivity { get; private set; }
	public string xAxis { get; private set; }
	public string yAxis { get; private set; }
	public readonly Dictionary<string, GamepadAxis> axises = new Dictionary<string, GamepadAxis>();
	public readonly Dictionary<string, T> buttons = new Dictionary<string, T>();
	public IGamepadCursor cursor { get; private set; }

	public EInputType type { get { return EInputType.GAMEPAD; } }

	public GamepadConfig(GamepadSensitivity sensitivity, string xAxis, string yAxis, IGamepadCursor cursor) {
		this.sensitivity = sensitivity;
		this.xAxis = xAxis;
		this.yAxis = yAxis;
		this.cursor = cursor;
	}

	/// <summary>
	/// Keeps the first mapping for an action: a second AddButton with the same action is ignored,
	/// not replaced. It returns this so calls can chain.
	/// </summary>
	public GamepadConfig<T> AddButton(string action, T button) {
		if (!this.buttons.ContainsKey(action)) {
			this.buttons.Add(action, button);
		}

		return this;
	}

	/// <summary>
	/// Same first-wins rule as AddButton, applied to axes.
	/// </summary>
	public GamepadConfig<T> AddAxis(string action, GamepadAxis axis) {
		if (!this.axises.ContainsKey(action)) {
			this.axises.Add(action, axis);
		}

		return this;
	}
}
