// Stands in for Unity's engine: immediate-mode GUI (GUI, GUILayout); draws nothing, a button is pressed by EngineLoop.ClickGUI.
namespace UnityEngine
{
	public class GUI
	{
		public static bool enabled { get; set; } = true;

		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return EngineLoop.PressGUI(text); }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
	}

	public class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return EngineLoop.PressGUI(text); }
	}

	public sealed class GUILayoutOption { }
}
