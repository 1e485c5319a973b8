// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here). Scenes are not written, so every
// loaded scene is empty: a load destroys what DontDestroyOnLoad does not keep, then raises sceneLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0
	}

	public struct Scene
	{
		readonly string m_Name;

		internal Scene(string name)
		{
			m_Name = name;
		}

		public string name { get { return m_Name; } }
		public bool IsValid() { return m_Name != null; }
	}

	public static class SceneManager
	{
		// The build list: 0 the boot scene, 1 the menu; any other name is added when first loaded.
		static readonly List<string> s_Build = new List<string> { "Boot", "Menu" };
		static readonly List<(Scene scene, LoadSceneMode mode, AsyncOperation op)> s_Pending = new List<(Scene, LoadSceneMode, AsyncOperation)>();
		static Scene s_Active = new Scene("Boot");

		public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static void ResetScenes()
		{
			s_Build.RemoveRange(2, s_Build.Count - 2);
			s_Pending.Clear();
			s_Active = new Scene("Boot");
		}

		public static Scene GetActiveScene() { return s_Active; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(ByName(sceneName), mode, 0.9f); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(ByName(sceneName), mode, 0f); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Queue(ByIndex(sceneBuildIndex), mode, 0f); }

		static Scene ByName(string name)
		{
			if (!s_Build.Contains(name))
			{
				s_Build.Add(name);
			}
			return new Scene(name);
		}

		static Scene ByIndex(int index)
		{
			if (index < 0 || index >= s_Build.Count)
			{
				Debug.LogError("Cannot load scene: Invalid scene with build index: " + index);
				return default(Scene);
			}
			return new Scene(s_Build[index]);
		}

		static AsyncOperation Queue(Scene scene, LoadSceneMode mode, float progress)
		{
			if (!scene.IsValid())
				return null;
			AsyncOperation op = new AsyncOperation { m_Progress = progress };
			s_Pending.Add((scene, mode, op));
			return op;
		}

		// At the start of every frame: loading moves 0.3 a frame up to 0.9; then the scene activates when allowed
		// (a plain LoadScene activates on the next frame), in the order the loads were asked for.
		internal static void ProcessPending()
		{
			while (s_Pending.Count > 0)
			{
				(Scene scene, LoadSceneMode mode, AsyncOperation op) = s_Pending[0];
				if (op.m_Progress < 0.9f)
				{
					op.m_Progress = Math.Min(0.9f, op.m_Progress + 0.3f);
					return;
				}
				if (!op.allowSceneActivation)
					return;
				s_Pending.RemoveAt(0);
				if (mode == LoadSceneMode.Single)
				{
					foreach (GameObject go in Engine.s_Roots.ToArray())
					{
						if (!go.m_KeepOnLoad)
						{
							Lifecycle.DestroyNow(go);
						}
					}
					s_Active = scene;
				}
				op.SetDone();
				sceneLoaded?.Invoke(scene, mode);
			}
		}
	}
}
