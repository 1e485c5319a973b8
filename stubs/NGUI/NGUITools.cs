// Stand-in for NGUI (the UI plug-in): NGUITools helpers and RealTime; not NGUI's own code. Written from the game's calls.
using UnityEngine;

public static class NGUITools
{
	private static AudioSource mSource;

	/// <summary>Volume of UI sounds, 0..1.</summary>
	public static float soundVolume { get; set; } = 1f;

	/// <summary>
	/// Plays clip once at volume * soundVolume on the UI sound source; null when there is no clip or the
	/// result is too quiet to hear.
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		volume *= soundVolume;
		if (clip == null || volume <= 0.01f)
		{
			return null;
		}
		if (mSource == null)
		{
			GameObject go = new GameObject("NGUI Sound");
			Object.DontDestroyOnLoad(go);
			mSource = go.AddComponent<AudioSource>();
		}
		mSource.pitch = pitch;
		mSource.PlayOneShot(clip, volume);
		return mSource;
	}

	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		return comp != null ? comp : go.AddComponent<T>();
	}

	/// <summary>The main camera if it draws layer, otherwise the first enabled camera that does.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & mask) != 0)
		{
			return main;
		}
		foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
		{
			Camera cam = (Camera)o;
			if (cam.enabled && (cam.cullingMask & mask) != 0)
			{
				return cam;
			}
		}
		return null;
	}

	/// <summary>True when the script is enabled and its object is active in the hierarchy.</summary>
	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActive(state);
		}
	}
}

/// <summary>Time that ignores Time.timeScale.</summary>
public class RealTime : MonoBehaviour
{
	public static float time
	{
		get { return Time.realtimeSinceStartup; }
	}
}
