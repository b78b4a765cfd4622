/// <summary>
/// Gamepad wrapper for XBox360Button mappings, with no behaviour of its own.
/// </summary>
public class XBox360Wrapper : GamepadWrapper<XBox360Button>
{

}
