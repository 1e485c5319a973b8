// Stand-in for Unity's UnityEngine.Application, Debug and PlayerPrefs (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		tvOS = 31
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		// Raised for every Debug message (tests listen to it to see errors and exceptions).
		public static event LogCallback logMessageReceived;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string identifier { get { return "com.example.driveline"; } }
		public static bool isPlaying { get { return true; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Engine.PersistentDataPath;
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets"); } }

		// No browser here: the address goes to the log.
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		internal static void Report(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
	}

	// Messages go to standard output (warnings and errors with their kind in front).
	public class Debug
	{
		static readonly object s_Lock = new object();

		static void Write(LogType type, object message, string stackTrace = "")
		{
			string text = message == null ? "Null" : message.ToString();
			lock (s_Lock)
			{
				Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
			}
			Application.Report(text, stackTrace, type);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception, exception.StackTrace ?? ""); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }

		public static void Assert(bool condition, object message = null)
		{
			if (!condition)
			{
				Write(LogType.Assert, message ?? "Assertion failed");
			}
		}
	}

	// Values live in memory and in playerprefs.json under the persistent data path (written on every change).
	public class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static Store s_Store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Store Data
		{
			get
			{
				if (s_Store == null)
				{
					string path = FilePath;
					if (File.Exists(path))
					{
						try
						{
							s_Store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path));
						}
						catch (Exception e)
						{
							Debug.LogWarning("PlayerPrefs: unreadable file " + path + " (" + e.Message + ")");
						}
					}
					if (s_Store == null)
					{
						s_Store = new Store();
					}
				}
				return s_Store;
			}
		}

		internal static void ResetCache()
		{
			s_Store = null;
		}

		static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}

		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value ?? ""; Save(); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key) { return GetString(key, ""); }

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float v;
			return Data.floats.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
		}

		public static void DeleteKey(string key) { Remove(key); Save(); }

		public static void DeleteAll()
		{
			s_Store = new Store();
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
		}
	}
}
