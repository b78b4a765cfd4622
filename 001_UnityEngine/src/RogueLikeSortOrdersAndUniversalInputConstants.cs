/// <summary>
/// Integer sort orders for roguelike layers, rising from TILE at 1 to MARK at 7, plus string names
/// for input axes and buttons.
/// </summary>
public static class RogueLikeSortOrders
{
	public const int TILE = 1;
	public const int AVAILABLE = 2;
	public const int SELECTION = 3;
	/// <summary>
	/// PROPS shares 3 with SELECTION, so these values alone don't order the two.
	/// </summary>
	public const int PROPS = 3;
	public const int EVENTS = 4;
	public const int PARTY = 5;
	public const int CLOUD = 6;
	public const int MARK = 7;
}

public static class UniversalInputConstants
{
	public const string AXIS_HORIZONTAL = "Horizontal";
	public const string AXIS_VERTICAL = "Vertical";
	public const string SUBMIT = "Submit";
	public const string CANCEL = "Cancel";
	public const string MOUSE_LEFT_BUTTON = "Mouse_Left_Button";
	public const string MOUSE_RIGHT_BUTTON = "Mouse_Right_Button";
	public const string GAMEPAD_LEFT_BUMPER = "Gamepad_Left_Bumper";
	public const string GAMEPAD_RIGHT_BUMPER = "Gamepad_Right_Bumper";
}
