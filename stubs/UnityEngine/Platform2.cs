// Stand-in for Unity's UnityEngine.Input, KeyCode, Gyroscope, Screen, Resolution, ScreenOrientation, SystemInfo and
// SleepTimeout (engine not available here). Input reads a state that tests set through the Set* methods; the engine's
// frame loop calls Input.EndFrame() after each frame, which ends the "this frame" (Down/Up) part of that state.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
		JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
		JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
		JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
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
		// Held keys/buttons, and those pressed or released during the current frame.
		class PressState<T>
		{
			public readonly HashSet<T> held = new HashSet<T>();
			public readonly HashSet<T> down = new HashSet<T>();
			public readonly HashSet<T> up = new HashSet<T>();

			public void Set(T id, bool pressed)
			{
				if (pressed && held.Add(id))
					down.Add(id);
				else if (!pressed && held.Remove(id))
					up.Add(id);
			}

			public void EndFrame() { down.Clear(); up.Clear(); }
			public void Clear() { held.Clear(); EndFrame(); }
		}

		static readonly PressState<KeyCode> keys = new PressState<KeyCode>();
		static readonly PressState<string> buttons = new PressState<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Vector3 restingAcceleration = new Vector3(0f, 0f, -1f);

		public static Gyroscope gyro { get; } = new Gyroscope();
		public static bool compensateSensors { get; set; } = true;

		// Device acceleration in g; a phone lying still and flat reads (0, 0, -1).
		public static Vector3 acceleration { get; private set; } = restingAcceleration;

		public static Vector3 mousePosition { get; private set; }

		// Characters typed during the current frame.
		public static string inputString { get; private set; } = "";

		public static bool GetKey(KeyCode key) { return keys.held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keys.up.Contains(key); }

		public static bool GetButton(string buttonName) { return buttons.held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return buttons.down.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return buttons.up.Contains(buttonName); }

		// Mouse button 0..6 (0 left, 1 right, 2 middle); touches are not modelled.
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static bool anyKey { get { return keys.held.Count > 0 || buttons.held.Count > 0; } }
		public static bool anyKeyDown { get { return keys.down.Count > 0 || buttons.down.Count > 0; } }

		// The value set for the axis (-1..1), 0 for an axis never set. There is no smoothing, so GetAxis and
		// GetAxisRaw agree.
		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		// ---- Setters for tests and the host ----

		public static void SetKey(KeyCode key, bool pressed) { keys.Set(key, pressed); }
		public static void SetButton(string buttonName, bool pressed) { buttons.Set(buttonName, pressed); }
		public static void SetMouseButton(int button, bool pressed) { keys.Set(KeyCode.Mouse0 + button, pressed); }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		public static void SetAxis(string axisName, float value) { axes[axisName] = Mathf.Clamp(value, -1f, 1f); }
		public static void SetAcceleration(Vector3 value) { acceleration = value; }
		public static void SetInputString(string typed) { inputString = typed ?? ""; }

		// Called by the engine after every frame: presses and releases now count as held / not held only.
		public static void EndFrame()
		{
			keys.EndFrame();
			buttons.EndFrame();
			inputString = "";
		}

		// Back to the start state (on Engine.Reset, through EngineRestState).
		internal static void ResetState()
		{
			keys.Clear();
			buttons.Clear();
			axes.Clear();
			acceleration = restingAcceleration;
			mousePosition = Vector3.zero;
			inputString = "";
			gyro.enabled = false;
			compensateSensors = true;
		}
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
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
		public static bool fullScreen { get; set; } = true;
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
			fullScreen = fullscreen;
		}

		// Back to the start state (on Engine.Reset, through EngineRestState).
		internal static void ResetState()
		{
			width = DisplayWidth;
			height = DisplayHeight;
			fullScreen = true;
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
