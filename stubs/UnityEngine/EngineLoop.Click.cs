// Stands in for Unity's engine: the host's clicks on UI buttons and IMGUI buttons (a non-Unity driver call).
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		private static string pendingGUILabel;

		/// <summary>Invokes onClick of the interactable Button on the active object at a path from its root ("Canvas/Window/Button").</summary>
		public static bool Click(string objectPath)
		{
			GameObject go = GameObject.Find("/" + objectPath.TrimStart('/'));
			Button button = go != null ? go.GetComponent<Button>() : null;
			if (button == null || !button.IsActive() || !button.IsInteractable())
			{
				return false;
			}
			button.onClick.Invoke();
			return true;
		}

		/// <summary>The next GUI.Button or GUILayout.Button with this label returns true once.</summary>
		public static void ClickGUI(string label) { pendingGUILabel = label; }

		internal static bool PressGUI(string label)
		{
			if (pendingGUILabel == null || label != pendingGUILabel || !GUI.enabled)
			{
				return false;
			}
			pendingGUILabel = null;
			return true;
		}
	}
}
