// Stands in for Unity's engine: the host's clicks on UI buttons and IMGUI buttons (a non-Unity driver call).
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		private static string pendingGUILabel;

		/// <summary>The active object at a path from its root ("Canvas/Window/Button"); "Path/Name#N" is the Nth active one of that name among its siblings (1-based).</summary>
		public static GameObject Find(string objectPath)
		{
			string[] parts = objectPath.TrimStart('/').Split('#');
			GameObject go = GameObject.Find("/" + parts[0]);
			if (go == null || parts.Length == 1)
			{
				return go;
			}
			return go.transform.parent?.children.Where(c => c.name == go.name && !c.gameObject.isDestroyed && c.gameObject.activeInHierarchy).ElementAtOrDefault(int.Parse(parts[1]) - 1)?.gameObject;
		}

		/// <summary>Invokes onClick of the interactable Button on the active object at a path from its root (see Find).</summary>
		public static bool Click(string objectPath)
		{
			GameObject go = Find(objectPath);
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
