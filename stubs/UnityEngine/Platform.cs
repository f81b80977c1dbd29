// Stand-in for the game engine: saved settings, input, screen and application, set by the host.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>Whole numbers by key, saved to a file in the working directory.</summary>
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.txt";
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (File.Exists(FileName))
					{
						foreach (string line in File.ReadAllLines(FileName))
						{
							string[] pair = line.Split('=');
							values[pair[0]] = int.Parse(pair[1]);
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key)
		{
			int value;
			return Values.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in values)
			{
				lines.Add(pair.Key + "=" + pair.Value);
			}
			File.WriteAllLines(FileName, lines);
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>The player's input for the current frame, as the host sets it.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseButtonDown, mouseButton;
		public static float scrollWheel;
		public static Touch[] touches = new Touch[0];
		public static bool simulateMouseWithTouches;

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseButtonDown;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseButton;
		}

		public static float GetAxis(string axisName)
		{
			return axisName == "Mouse ScrollWheel" ? scrollWheel : 0;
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

	public static class Screen
	{
		public static int width = 800, height = 600;
		public static bool fullScreen;
	}

	public static class Application
	{
		// The game runs as on a touch device; a test may set these to take the mouse branch.
		public static bool isEditor, isWebPlayer;

		/// <summary>Replaces the running scene with the named one at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			Engine.levelToLoad = name;
		}
	}
}
