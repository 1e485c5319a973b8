// Stand-in for Unity's UnityEngine.Application and Debug (engine not available here).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		tvOS = 31
	}

	public enum LogType
	{
		Error = 0,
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
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception, exception.StackTrace ?? ""); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
	}
}
