/// <summary>
/// Holds one axis name per platform, but GetAxis always returns the name given as win.
/// </summary>
public class GamepadAxis {
	private string win { get; set; }

	private string macos { get; set; }

	private string linux { get; set; }

	public GamepadAxis(string win, string macos, string linux) {
		this.win = win;
		this.macos = macos;
		this.linux = linux;
	}

	public string GetAxis() {
		return this.win;
	}
}
