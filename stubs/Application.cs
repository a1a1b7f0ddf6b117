// Stand-in for Unity's Application, Screen, Camera, Cursor, SystemInfo, PlayerPrefs and Debug.
// Nothing reaches the network: OpenURL records and prints the address. PlayerPrefs live in a plain file
// whose path the PLAYERPREFS_FILE setting (environment) or PlayerPrefs.FilePath gives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		OSXWebPlayer,
		OSXDashboardPlayer,
		WindowsWebPlayer,
		WindowsEditor,
		IPhonePlayer,
		Android,
		LinuxPlayer,
		WebGLPlayer,
		WP8Player,
		WP = WP8Player
	}

	public enum SystemLanguage
	{
		English,
		Russian,
		German,
		French,
		Spanish,
		Portuguese,
		Unknown
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum ScreenOrientation
	{
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		AutoRotation
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool runInBackground;
		public static int targetFrameRate;
		public static string version = "1.0";
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;

		public static bool isShowingSplashScreen
		{
			// Always false here; Unity's property is true while its splash screen is showing.
			get { return false; }
		}

		public static void OpenURL(string url)
		{
			OpenedUrls.Add(url);
			Console.WriteLine("[OpenURL] " + url);
		}

		public static void ExternalEval(string script)
		{
			OpenedUrls.Add(script);
			Console.WriteLine("[ExternalEval] " + script);
		}

		public static void Quit()
		{
			// Only sets QuitRequested and prints; Unity's Quit closes the player (and is ignored
			// in the editor).
			QuitRequested = true;
			Console.WriteLine("[Application] Quit");
		}

		public static void CaptureScreenshot(string filename)
		{
			Console.WriteLine("[Screenshot] " + filename + " (no renderer: nothing written)");
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
		public static float dpi = 320;
		public static bool autorotateToLandscapeLeft;
		public static bool autorotateToLandscapeRight;
		public static bool autorotateToPortrait;
		public static bool autorotateToPortraitUpsideDown;
		public static ScreenOrientation orientation;

		public static Resolution[] resolutions
		{
			// Lists only the current size; Unity lists the display's supported full-screen modes
			// on desktop.
			get
			{
				Resolution current = new Resolution();
				current.width = width;
				current.height = height;
				return new[] { current };
			}
		}

		public static void SetResolution(int newWidth, int newHeight, bool fullscreen)
		{
			// fullscreen is ignored and the size changes at once, where Unity applies a resolution
			// change once the current frame ends.
			width = newWidth;
			height = newHeight;
		}
	}

	// Orthographic: the screen's height spans twice orthographicSize world units around the camera.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				foreach (GameObject obj in PlayerLoop.Objects)
				{
					if (obj.tag == "MainCamera" && obj.activeInHierarchy && obj.GetComponent<Camera>() != null)
					{
						return obj.GetComponent<Camera>();
					}
				}
				return null;
			}
		}

		private float UnitsPerPixel
		{
			get { return 2 * orthographicSize / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 center = transform.position;
			return new Vector3(center.x + (position.x - Screen.width * 0.5f) * UnitsPerPixel, center.y + (position.y - Screen.height * 0.5f) * UnitsPerPixel, center.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 center = transform.position;
			return new Vector3((position.x - center.x) / UnitsPerPixel + Screen.width * 0.5f, (position.y - center.y) / UnitsPerPixel + Screen.height * 0.5f, position.z - center.z);
		}
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Environment.MachineName.ToLowerInvariant() + "-standin"; }
		}
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, string> _values;
		private static string _filePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

		public static string FilePath
		{
			get { return _filePath; }
			set
			{
				_filePath = value;
				_values = null;
			}
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if (_values == null)
				{
					_values = new Dictionary<string, string>();
					if (File.Exists(_filePath))
					{
						foreach (string line in File.ReadAllLines(_filePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
							{
								_values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n").Replace("\\\\", "\\");
							}
						}
					}
				}
				return _values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value;
			int result;
			return Values.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			string value;
			float result;
			return Values.TryGetValue(key, out value) && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		private static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values)
			{
				lines.Add(pair.Key + "\t" + pair.Value.Replace("\\", "\\\\").Replace("\n", "\\n"));
			}
			File.WriteAllLines(_filePath, lines);
		}
	}

	// Prints, collapsing a message repeated frame after frame into its first line, as the editor's console can.
	public static class Debug
	{
		private static string _lastMessage;

		public static void Log(object message)
		{
			if (Fresh(message))
			{
				Console.WriteLine(message);
			}
		}

		public static void LogError(object message)
		{
			if (Fresh(message))
			{
				Console.Error.WriteLine(message);
			}
		}

		private static bool Fresh(object message)
		{
			string text = Convert.ToString(message);
			// Unity logs every call; here a message equal to the one before, from Log or LogError
			// alike, is not printed.
			bool fresh = text != _lastMessage;
			_lastMessage = text;
			return fresh;
		}
	}
}
