// Stands in for Unity's engine: Application (folders set by the host or a test; the platform is the machine's; Quit sends OnApplicationQuit), Screen, Resolution and QualitySettings.
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer, WindowsEditor, OSXPlayer, OSXEditor, LinuxPlayer, LinuxEditor
	}

	public static class Application
	{
		private static string persistentPath;

		/// <summary>The folder holding Resources/; the host or a test sets it.</summary>
		public static string dataPath { get; set; } = Directory.GetCurrentDirectory();

		/// <summary>A writable folder for saves and PlayerPrefs; the host or a test sets it.</summary>
		public static string persistentDataPath
		{
			get { return persistentPath ?? Path.Combine(Path.GetTempPath(), "UnityEngineStandIn"); }
			set { persistentPath = value; }
		}

		public static bool isPlaying { get { return true; } }

		/// <summary>The player of the machine the host runs on.</summary>
		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
				{
					return RuntimePlatform.OSXPlayer;
				}
				return RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? RuntimePlatform.LinuxPlayer : RuntimePlatform.WindowsPlayer;
			}
		}

		public static bool isConsolePlatform { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static string version { get; set; } = "1.0";

		/// <summary>The frame rate the game asks for (-1: the platform's default); the host runs its frames at it.</summary>
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>Set by Quit; the host reads it to stop running frames.</summary>
		public static bool isQuitting { get; internal set; }

		/// <summary>Sends OnApplicationQuit to the behaviours, as Unity does before it quits.</summary>
		public static void Quit()
		{
			isQuitting = true;
			EngineLoop.Broadcast(EngineLoop.Message.OnApplicationQuit);
		}

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;

		public static Resolution[] resolutions
		{
			get
			{
				return new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1600, height = 900, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings
	{
		public static int level { get; private set; }
		public static void SetQualityLevel(int index) { level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}
}
