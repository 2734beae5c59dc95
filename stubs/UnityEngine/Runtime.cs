// Stand-in for the Unity engine's runtime services: Time, Application, Screen, Input (set by the
// host before each frame), SystemInfo (read from this machine) and Resources (text files beside
// the program under Resources/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		internal static float fixedTime;

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			fixedTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}

	public static class Application
	{
		public static int targetFrameRate = -1;

		// The scene loads after the current frame.
		public static void LoadLevel(string name)
		{
			Host.pendingScene = name;
		}

		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.HasQuit = true;
			Host.Out.WriteLine("quit");
		}

		public static void OpenURL(string url)
		{
			Host.Out.WriteLine("url " + url);
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static int sleepTimeout = -2;
	}

	public enum KeyCode
	{
		Escape,
		Alpha1,
		Alpha2,
		Alpha3,
		Alpha4
	}

	public enum TouchPhase
	{
		Began,
		Moved
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 deltaPosition;
		public float deltaTime;
	}

	// The host says what the mouse, keys and fingers do; the scripts read it during the frame.
	public static class Input
	{
		private static bool mouseHeld;
		private static bool mouseWasHeld;
		private static Vector3 previousMousePosition;
		private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> wasHeld = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
		private static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }

		public static void SetMouse(bool isHeld, Vector3 position)
		{
			mouseHeld = isHeld;
			mousePosition = position;
		}

		public static void SetMouse(bool isHeld)
		{
			mouseHeld = isHeld;
		}

		public static void HoldKeys(params KeyCode[] keys)
		{
			held.Clear();
			held.UnionWith(keys);
		}

		public static void ReleaseKey(KeyCode key)
		{
			released.Add(key);
		}

		public static void SetTouches(params Touch[] fingers)
		{
			touches = fingers;
		}

		internal static void BeginFrame()
		{
			foreach (KeyCode k in wasHeld)
			{
				if (!held.Contains(k)) released.Add(k);
			}
		}

		internal static void EndFrame()
		{
			mouseWasHeld = mouseHeld;
			previousMousePosition = mousePosition;
			wasHeld.Clear();
			wasHeld.UnionWith(held);
			released.Clear();
			touches = new Touch[0];
		}

		internal static void Reset()
		{
			mouseHeld = mouseWasHeld = false;
			mousePosition = previousMousePosition = Vector3.zero;
			held.Clear();
			wasHeld.Clear();
			released.Clear();
			touches = new Touch[0];
		}

		/// <summary>
		/// Only button 0 is tracked; Unity also reports the right and middle buttons, which always
		/// read false here.
		/// </summary>
		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseHeld;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && mouseWasHeld && !mouseHeld;
		}

		// The mouse movement of this frame in pixels, scaled by 0.1.
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse X") return (mousePosition.x - previousMousePosition.x) * 0.1f;
			if (axisName == "Mouse Y") return (mousePosition.y - previousMousePosition.y) * 0.1f;
			return 0f;
		}

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return released.Contains(key);
		}

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel
		{
			get { return ReadFirstLine("/sys/devices/virtual/dmi/id/product_name", RuntimeInformation.OSArchitecture + " computer"); }
		}

		public static string deviceName
		{
			get { return Environment.MachineName; }
		}

		public static string deviceUniqueIdentifier
		{
			get { return ReadFirstLine("/etc/machine-id", Environment.MachineName); }
		}

		// No graphics device is used here.
		public static string graphicsDeviceName
		{
			get { return "none"; }
		}

		public static string graphicsDeviceVendor
		{
			get { return "none"; }
		}

		public static string graphicsDeviceVersion
		{
			get { return "none"; }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}

		private static string ReadFirstLine(string path, string fallback)
		{
			try
			{
				string line = File.ReadAllLines(path)[0].Trim();
				return line.Length > 0 ? line : fallback;
			}
			catch (Exception)
			{
				return fallback;
			}
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		// Reads Resources/PATH.txt beside the program; null when there is no such file.
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			// Any type but TextAsset gives null here, unlike Unity, which loads other asset types
			// too.
			if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) return null;
			return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}
}
