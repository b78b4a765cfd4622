// Stands in for Unity's engine: the host's clicks on UI buttons and IMGUI buttons (a non-Unity driver call).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		private static readonly List<string> pendingGUILabels = new List<string>(), pressedGUILabels = new List<string>();

		/// <summary>The active object at a path from its root ("Canvas/Window/Button"); "Name#N" in it is the Nth active one of that name among its siblings (1-based).</summary>
		public static GameObject Find(string objectPath)
		{
			string[] parts = objectPath.TrimStart('/').Split('#');
			GameObject go = GameObject.Find("/" + parts[0]);
			for (int i = 1; go != null && i < parts.Length; i++)
			{
				string name = go.name;
				string[] numberAndPath = parts[i].Split('/', 2);
				go = go.transform.parent?.children.Where(c => c.name == name && !c.gameObject.isDestroyed && c.gameObject.activeInHierarchy).ElementAtOrDefault(int.Parse(numberAndPath[0]) - 1)?.gameObject;
				if (go != null && numberAndPath.Length > 1)
				{
					go = go.transform.Find(numberAndPath[1])?.gameObject;
				}
			}
			return go != null && go.activeInHierarchy ? go : null;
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

		/// <summary>The next OnGUI that draws a GUI.Button or GUILayout.Button with this label presses it once; a press no button takes is dropped after that OnGUI.</summary>
		public static void ClickGUI(string label) { pendingGUILabels.Add(label); }

		/// <summary>Whether the last frame's OnGUI pressed a button with this label.</summary>
		public static bool PressedGUI(string label) { return pressedGUILabels.Contains(label); }

		internal static bool PressGUI(string label)
		{
			if (!GUI.enabled || !pendingGUILabels.Remove(label))
			{
				return false;
			}
			pressedGUILabels.Add(label);
			return true;
		}
	}
}
