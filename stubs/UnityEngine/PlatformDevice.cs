// Stand-in for Unity's UnityEngine.Input, KeyCode, Gyroscope, Screen, Resolution, ScreenOrientation, SystemInfo and
// SleepTimeout (engine not available here). Input reads a state that tests set through the Set* methods; the engine's
// frame loop calls Input.EndFrame() after each frame, which ends the "this frame" (Down) part of that state.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Space = 32,
		Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4,
		Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
		Joystick1Button10, Joystick1Button11, Joystick1Button12, Joystick1Button13, Joystick1Button14,
		Joystick1Button15, Joystick1Button16, Joystick1Button17, Joystick1Button18, Joystick1Button19
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
	}

	public static class Input
	{
		// Held keys, and those pressed during the current frame.
		class PressState<T>
		{
			public readonly HashSet<T> held = new HashSet<T>();
			public readonly HashSet<T> down = new HashSet<T>();

			public void Set(T id, bool pressed)
			{
				if (pressed && held.Add(id))
					down.Add(id);
				else if (!pressed)
					held.Remove(id);
			}

			public void EndFrame() { down.Clear(); }
			public void Clear() { held.Clear(); EndFrame(); }
		}

		static readonly PressState<KeyCode> keys = new PressState<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Vector3 restingAcceleration = new Vector3(0f, 0f, -1f);

		public static Gyroscope gyro { get; } = new Gyroscope();
		public static bool compensateSensors { get; set; } = true;

		// Device acceleration in g; a phone lying still and flat reads (0, 0, -1).
		public static Vector3 acceleration { get; private set; } = restingAcceleration;

		public static bool GetKey(KeyCode key) { return keys.held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.down.Contains(key); }

		// The value set for the axis (-1..1), 0 for an axis never set. There is no smoothing.
		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		// ---- Setters for tests and the host ----

		public static void SetKey(KeyCode key, bool pressed) { keys.Set(key, pressed); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = Mathf.Clamp(value, -1f, 1f); }

		// Called by the engine after every frame: presses now count as held only.
		public static void EndFrame()
		{
			keys.EndFrame();
		}

		// Back to the start state (on Engine.Reset, through EngineRestState).
		internal static void ResetState()
		{
			keys.Clear();
			axes.Clear();
			gyro.enabled = false;
			compensateSensors = true;
		}
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		LandscapeLeft = 3
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// A landscape 1280x720 display. SetResolution changes the size the game renders at (width/height); the
	// display's own resolution (currentResolution) stays.
	public static class Screen
	{
		const int DisplayWidth = 1280;
		const int DisplayHeight = 720;

		public static int width { get; private set; } = DisplayWidth;
		public static int height { get; private set; } = DisplayHeight;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static Resolution currentResolution
		{
			get { return new Resolution { width = DisplayWidth, height = DisplayHeight }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}

		// Back to the start state (on Engine.Reset, through EngineRestState).
		internal static void ResetState()
		{
			width = DisplayWidth;
			height = DisplayHeight;
			orientation = ScreenOrientation.LandscapeLeft;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public static class SystemInfo
	{
		static string deviceId;

		// A 40-digit hex id that stays the same on this machine (from /etc/machine-id, else the host and user
		// names).
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (deviceId == null)
				{
					string seed = null;
					try
					{
						if (System.IO.File.Exists("/etc/machine-id"))
							seed = System.IO.File.ReadAllText("/etc/machine-id").Trim();
					}
					catch (System.Exception)
					{
					}
					if (string.IsNullOrEmpty(seed))
						seed = System.Environment.MachineName + "/" + System.Environment.UserName;
					byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes("device:" + seed));
					deviceId = System.Convert.ToHexString(hash).ToLowerInvariant();
				}
				return deviceId;
			}
		}

		// What Unity reports when it runs without a graphics device.
		public static string graphicsDeviceName { get { return "Null Device"; } }
	}

	// Puts the static state of Input, Screen and Physics back to its start values whenever Engine.Reset runs.
	internal static class EngineRestState
	{
#pragma warning disable CA2255
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Hook()
		{
			Engine.Resetting += Reset;
		}
#pragma warning restore CA2255

		static void Reset()
		{
			Input.ResetState();
			Screen.ResetState();
			Physics.ResetState();
		}
	}
}
