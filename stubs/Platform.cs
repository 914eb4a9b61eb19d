// Stand-in for the Unity engine's platform side: Time, Input, Cursor, Screen, PlayerPrefs, Debug,
// Resources, Application and SceneManager. Nothing is drawn and no device is read: the host and the
// tests type text, set keys and read what the scripts wrote.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount;
		static float levelLoadTime;
		static bool levelJustLoaded;

		/// <summary>0 in the first frame of a scene, then the game time since.</summary>
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

		internal static void Reset()
		{
			time = 0;
			deltaTime = 0;
			timeScale = 1f;
			frameCount = 0;
			levelLoadTime = 0;
			levelJustLoaded = false;
		}

		internal static void Advance()
		{
			frameCount++;
			deltaTime = Engine.FrameTime * timeScale;
			time += deltaTime;
			if (levelJustLoaded)
			{
				levelJustLoaded = false;
				levelLoadTime = time;
			}
		}

		internal static void LevelLoaded()
		{
			levelJustLoaded = true;
		}
	}

	public enum KeyCode
	{
		None,
		R
	}

	public static class Input
	{
		static string typed = string.Empty;
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

		/// <summary>What was typed in this frame: Enter is '\n', backspace '\b'.</summary>
		public static string inputString { get; private set; } = string.Empty;

		public static bool anyKey { get { return held.Count > 0; } }

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		/// <summary>Device side: text that arrives with the next frame.</summary>
		public static void Type(string text)
		{
			typed += text;
		}

		/// <summary>Device side: a key goes down or up.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down) held.Add(key); else held.Remove(key);
		}

		internal static void Tick()
		{
			inputString = typed;
			typed = string.Empty;
		}

		internal static void Reset()
		{
			typed = string.Empty;
			inputString = string.Empty;
			held.Clear();
		}
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	/// <summary>A fixed display: a list of modes, the native one last.</summary>
	public static class Screen
	{
		static readonly Resolution[] modes =
		{
			new Resolution { width = 800, height = 600, refreshRate = 60 },
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 }
		};
		public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }
		public static Resolution currentResolution { get; private set; }
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
			currentResolution = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
		}

		internal static void Reset()
		{
			SetResolution(1280, 720, false, 60);
			currentResolution = modes[modes.Length - 1];
		}

		static Screen()
		{
			Reset();
		}
	}

	/// <summary>
	/// Kept between runs in $HOME/.config/unity3d/prefs, one "key=value" a line: read on first use,
	/// written on each SetInt.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints;

		static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("HOME") + "/.config/unity3d/prefs"; }
		}

		static Dictionary<string, int> Ints()
		{
			if (ints == null)
			{
				ints = new Dictionary<string, int>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] pair = line.Split('=');
						ints[pair[0]] = int.Parse(pair[1]);
					}
				}
			}
			return ints;
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Ints().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Ints()[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			var lines = new List<string>();
			foreach (var pair in ints)
			{
				lines.Add(pair.Key + "=" + pair.Value);
			}
			File.WriteAllLines(FilePath, lines);
		}

		public static void DeleteAll()
		{
			ints = null;
			if (File.Exists(FilePath))
			{
				File.Delete(FilePath);
			}
		}
	}

	public static class Debug
	{
		/// <summary>Where log lines go; standard output unless the host or a test points it elsewhere.</summary>
		public static Action<string> output = line => System.Console.WriteLine(line);

		public static void Log(object message)
		{
			output(message == null ? "Null" : message.ToString());
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>Reads Assets/Resources/PATH.txt (or .bytes) from the working directory.</summary>
		public static Object Load(string path)
		{
			foreach (var ext in new[] { ".txt", ".bytes" })
			{
				var file = "Assets/Resources/" + path + ext;
				if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			return null;
		}
	}

	public static class Application
	{
		/// <summary>A blank 1x1 PNG: nothing is rendered here.</summary>
		static readonly byte[] blankPng = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			Engine.RequestScene(name);
		}

		public static void CaptureScreenshot(string filename, int superSize)
		{
			File.WriteAllBytes(filename, blankPng);
		}
	}

	public enum Space
	{
		World,
		Self
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		internal static string active = string.Empty;

		public static Scene GetActiveScene()
		{
			return new Scene { name = active };
		}
	}
}
