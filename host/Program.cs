// The host's part of Unity at Play: sets the data and save folders, creates the start object as the first scene
// would, runs frames and clicks as a user would. Usage:
//   dotnet run --project host -- [--save DIR] [--pref KEY=INT]... [--until STATE] [--frames N] [--seed N] [--click PATH | --gui LABEL | --tile X,Y | --mouse PATH | --hover PATH | --drag PATH PATH | --key KEY[:N] | --axis NAME=VALUE[:N] | --wait STATE]...
// Steps run in order: --wait STATE runs frames until that state is active, --click presses a UI button by object
// path (once it shows, within --frames), --gui an IMGUI button by label (on a frame that draws it, within --frames),
// --key presses a key by its KeyCode name (Escape, Return, JoystickButton0...) for a frame or N frames, --axis moves an
// input axis (a gamepad stick: Horizontal, Vertical) to VALUE and leaves it there, or for N frames; --tile X,Y clicks the rogue-like map's tile
// with the mouse, --mouse PATH clicks an object (a UI graphic or a scene object's collider) with the mouse, --hover PATH
// moves the mouse over it and leaves it there, --drag FROM TO drags with the mouse from one UI object to another (Name#N in a PATH is the Nth
// object of that name among its siblings); then frames run until --until's state is active or --frames pass.
// --seed N seeds Random (else the clock does, as in Unity), so a run and the maps it generates repeat. Frames run at
// Application.targetFrameRate when the game sets it (its fps setting), else at 30 a second; a third of a second passes
// before and after each step.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Program
{
	private const float FRAME = 1F / 30F;
	private static int frameRate = -1;

	/// <summary>A user's pause before and after a step: a third of a second.</summary>
	private static int Pause { get { return frameRate > 0 ? frameRate / 3 : 10; } }

	public static int Main(string[] args)
	{
		string save = Path.Combine(Path.GetTempPath(), "game-save-" + Guid.NewGuid().ToString("N"));
		string until = null;
		int frames = 3000;
		var steps = new List<KeyValuePair<string, string>>();
		var prefs = new List<string>();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--save": save = args[i + 1]; break;
				case "--until": until = args[i + 1]; break;
				case "--frames": frames = int.Parse(args[i + 1]); break;
				case "--pref": prefs.Add(args[i + 1]); break;
				case "--seed": UnityEngine.Random.InitState(int.Parse(args[i + 1])); break;
				case "--drag": steps.Add(new KeyValuePair<string, string>(args[i], args[i + 1] + "|" + args[++i + 1])); break;
				default: steps.Add(new KeyValuePair<string, string>(args[i], args[i + 1])); break;
			}
		}

		Application.dataPath = FindDataPath();
		Application.persistentDataPath = save;
		Directory.CreateDirectory(save);
		Console.WriteLine("dataPath=" + Application.dataPath + " persistentDataPath=" + save);
		foreach (string pref in prefs)
		{
			string[] pair = pref.Split('=');
			PlayerPrefs.SetInt(pair[0], int.Parse(pair[1]));
		}

		new GameObject(TypeOf<GlobalSequenceController>.Name).AddComponent<GlobalSequenceController>();

		int frame = 0;
		foreach (var step in steps)
		{
			switch (step.Key)
			{
				case "--wait":
					if (!RunUntil(step.Value, ref frame, frames)) { return Fail("state " + step.Value + " not reached"); }
					break;
				case "--click":
					RunFrames(Pause, ref frame);
					bool clicked = EngineLoop.Click(step.Value);
					for (int i = 0; !clicked && i < frames; i++, clicked = EngineLoop.Click(step.Value))
					{
						RunFrames(1, ref frame);
					}
					Console.WriteLine("[host] click " + step.Value + ": " + clicked);
					break;
				case "--tile":
					RunFrames(Pause, ref frame);
					Console.WriteLine("[host] tile click " + step.Value + ": " + ClickTile(step.Value, ref frame));
					break;
				case "--mouse":
				case "--hover":
					RunFrames(Pause, ref frame);
					Console.WriteLine("[host] " + step.Key.Substring(2) + " " + step.Value + ": " + MouseOn(step.Value, step.Key == "--mouse", ref frame));
					break;
				case "--drag":
					RunFrames(Pause, ref frame);
					Console.WriteLine("[host] drag " + step.Value.Replace("|", " to ") + ": " + Drag(step.Value.Split('|'), ref frame));
					break;
				case "--gui":
					bool pressed = false;
					for (int i = 0; !pressed && i < frames; i++, pressed = EngineLoop.PressedGUI(step.Value))
					{
						EngineLoop.ClickGUI(step.Value);
						RunFrames(1, ref frame);
					}
					Console.WriteLine("[host] gui click " + step.Value + ": " + pressed);
					break;
				case "--key":
				case "--axis":
					Console.WriteLine("[host] " + step.Key.Substring(2) + " " + step.Value + ": " + Press(step.Key == "--key", step.Value, ref frame));
					break;
			}
			RunFrames(Pause, ref frame);
		}

		if (until != null)
		{
			if (!RunUntil(until, ref frame, frames)) { return Fail("state " + until + " not reached"); }
			RunFrames(30, ref frame);
		}
		else
		{
			RunFrames(frames, ref frame);
		}
		Console.WriteLine("[host] done after " + frame + " frames, state " + CurrentState());
		return 0;
	}

	private static bool RunUntil(string state, ref int frame, int limit)
	{
		for (int i = 0; i < limit; i++)
		{
			IGlobalState current = GlobalSequenceController.GetCurrentState();
			if (current != null && current.id == Enum.Parse<EGlobalStateType>(state) && current.activeType == EGlobalStateActivateType.ACTIVE)
			{
				return true;
			}
			RunFrames(1, ref frame);
		}
		return false;
	}

	private static void RunFrames(int count, ref int frame)
	{
		for (int i = 0; i < count && !Application.isQuitting; i++, frame++)
		{
			if (Application.targetFrameRate != frameRate)
			{
				frameRate = Application.targetFrameRate;
				Console.WriteLine("[host] frames at " + (frameRate > 0 ? frameRate : 1F / FRAME) + " a second");
			}
			EngineLoop.Step(frameRate > 0 ? 1F / frameRate : FRAME);
		}
	}

	/// <summary>A user's key (KEY[:FRAMES], a KeyCode name) pressed for a frame or held for FRAMES, or a stick's axis (NAME=VALUE[:FRAMES]) moved and left there or held for FRAMES.</summary>
	private static bool Press(bool key, string value, ref int frame)
	{
		string[] parts = value.Split(':');
		string[] axis = parts[0].Split('=');
		KeyCode code = KeyCode.None;
		if (key ? !Enum.TryParse(parts[0], out code) : axis.Length != 2)
		{
			return false;
		}
		if (key)
		{
			Input.SetKey(code, true);
		}
		else
		{
			Input.SetAxis(axis[0], float.Parse(axis[1], System.Globalization.CultureInfo.InvariantCulture));
		}
		if (key || parts.Length > 1)
		{
			RunFrames(parts.Length > 1 ? int.Parse(parts[1]) : 1, ref frame);
			if (key)
			{
				Input.SetKey(code, false);
			}
			else
			{
				Input.SetAxis(axis[0], 0F);
			}
		}
		return true;
	}

	/// <summary>A user's left click on a map tile (objects "Rooms/Tile_X_Y_TYPE"): the mouse over it, the button pressed for a frame.</summary>
	private static string ClickTile(string xy, ref int frame)
	{
		Transform rooms = GameObject.Find("Rooms")?.transform;
		for (int i = 0; rooms != null && Camera.main != null && i < rooms.childCount; i++)
		{
			Transform tile = rooms.GetChild(i);
			if (tile.name.StartsWith("Tile_" + xy.Replace(',', '_') + "_"))
			{
				Input.mousePosition = Camera.main.WorldToScreenPoint(tile.position);
				Input.SetKey(KeyCode.Mouse0, true);
				RunFrames(1, ref frame);
				Input.SetKey(KeyCode.Mouse0, false);
				return tile.name;
			}
		}
		return "none";
	}

	/// <summary>A user's drag with the left button: the mouse over FROM's object, pressed, held for a few frames (past 0.1 s), moved over TO's, released.</summary>
	private static bool Drag(string[] paths, ref int frame)
	{
		GameObject from = EngineLoop.Find(paths[0]), to = EngineLoop.Find(paths[1]);
		if (from == null || to == null)
		{
			return false;
		}
		Input.mousePosition = Center(from);
		Input.SetKey(KeyCode.Mouse0, true);
		RunFrames(12, ref frame);
		Input.mousePosition = Center(to);
		RunFrames(1, ref frame);
		Input.SetKey(KeyCode.Mouse0, false);
		RunFrames(1, ref frame);
		return true;
	}

	/// <summary>The mouse moved over the object at PATH for a frame, then, for a click, the left button pressed for a frame.</summary>
	private static bool MouseOn(string path, bool click, ref int frame)
	{
		GameObject go = EngineLoop.Find(path);
		if (go == null)
		{
			return false;
		}
		Input.mousePosition = Center(go);
		RunFrames(1, ref frame);
		if (click)
		{
			Input.SetKey(KeyCode.Mouse0, true);
			RunFrames(1, ref frame);
			Input.SetKey(KeyCode.Mouse0, false);
		}
		return true;
	}

	/// <summary>The screen point over a UI object's rect, or over a scene object's collider as the main camera sees it.</summary>
	private static Vector3 Center(GameObject go)
	{
		if (go.transform is RectTransform rect)
		{
			return rect.TransformPoint(rect.rect.center);
		}
		Collider2D collider = go.GetComponent<Collider2D>();
		Vector3 position = go.transform.position + (Vector3)(collider != null ? collider.offset : Vector2.zero);
		return Camera.main != null ? Camera.main.WorldToScreenPoint(position) : position;
	}

	private static string CurrentState()
	{
		IGlobalState current = GlobalSequenceController.GetCurrentState();
		return current == null ? "none" : current.id + " " + current.activeType;
	}

	private static int Fail(string message)
	{
		Console.WriteLine("[host] FAILED: " + message + " (state " + CurrentState() + ")");
		return 1;
	}

	private static string FindDataPath()
	{
		for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
		{
			string candidate = Path.Combine(dir, "001_UnityEngine");
			if (Directory.Exists(Path.Combine(candidate, "Resources")))
			{
				return candidate;
			}
		}
		return Path.Combine(Directory.GetCurrentDirectory(), "001_UnityEngine");
	}
}
