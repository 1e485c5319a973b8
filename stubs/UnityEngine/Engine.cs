// Stand-in for Unity's player loop (the engine itself is not available here): the frame driver that the host and the
// tests call, the simulated clock (UnityEngine.Time), the lifecycle of behaviours and the message dispatch by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		// Live GameObjects in creation order, the root ones, the awoken MonoBehaviours, the live ScriptableObjects.
		internal static readonly List<GameObject> s_All = new List<GameObject>();
		internal static readonly List<GameObject> s_Roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
		internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		static string s_PersistentDataPath;

		internal const float FrameDelta = 1f / 60f;

		// Raised by Reset, for other stand-ins that keep static state (Input, Screen, Physics hook it).
		internal static event Action Resetting;

		public static string PersistentDataPath
		{
			get { return s_PersistentDataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "save"); }
			set { s_PersistentDataPath = value; }
		}

		// Where requests for the game's own server hosts go (null: no server, they fail as "no network").
		public static string ServerUrl { get; set; } = Environment.GetEnvironmentVariable("GAME_SERVER_URL");

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Frame();
			}
		}

		public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Frame();
			}
			return condition();
		}

		// Destroys everything (kept objects too), and clears the clock, the scenes, the timers and Input.
		public static void Reset()
		{
			foreach (GameObject go in s_Roots.ToArray())
			{
				Lifecycle.DestroyNow(go);
			}
			foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
			{
				Lifecycle.DestroyNow(so);
			}
			s_All.Clear();
			s_Roots.Clear();
			s_Behaviours.Clear();
			s_Invokes.Clear();
			s_PendingDestroy.Clear();
			Scheduler.s_Running.Clear();
			Scheduler.s_PendingOps.Clear();
			Time.ResetClock();
			SceneManager.ResetScenes();
			Resetting?.Invoke();
		}

		// One frame: scene loads, Start, FixedUpdate steps, Update, Invoke timers, coroutines, LateUpdate,
		// destruction, end-of-frame coroutines; then this frame's key presses end (Input.EndFrame).
		static void Frame()
		{
			Time.BeginFrame();
			SceneManager.ProcessPending();
			RunStarts();
			while (Time.NextFixedStep())
			{
				SendToAll("FixedUpdate");
				Scheduler.Resume(Scheduler.Phase.Fixed);
				Time.EndFixedStep();
			}
			RunStarts();
			SendToAll("Update");
			RunInvokes();
			Scheduler.Resume(Scheduler.Phase.Update);
			SendToAll("LateUpdate");
			RunDestroys();
			Scheduler.Resume(Scheduler.Phase.EndOfFrame);
			RunDestroys();
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
			Input.EndFrame();
			Scheduler.WaitForRealWork();
		}

		static void SendToAll(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && mb.isActiveAndEnabled)
				{
					Messages.Send(mb, message, null);
				}
			}
		}

		// Start runs once, before the first Update of a behaviour that is awake, enabled and active; an
		// IEnumerator Start runs as a coroutine.
		static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled)
				{
					mb.m_Started = true;
					Messages.Send(mb, "Start", null);
				}
			}
		}

		internal static void Register(GameObject go)
		{
			s_All.Add(go);
			if (go.m_Transform.m_Parent == null)
			{
				s_Roots.Add(go);
			}
		}

		// ---- Destroy: at the end of the frame, or after a delay (scaled time) ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (delay <= 0f && obj.m_DestroyPending)
				return;
			obj.m_DestroyPending |= delay <= 0f;
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
		}

		static void RunDestroys()
		{
			float now = Time.time + Scheduler.Epsilon;
			List<KeyValuePair<Object, float>> due = s_PendingDestroy.FindAll(p => p.Value <= now);
			s_PendingDestroy.RemoveAll(p => p.Value <= now);
			due.ForEach(p => Lifecycle.DestroyNow(p.Key));
		}

		// ---- Invoke timers ----

		internal sealed class InvokeEntry
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float time;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			if (!owner.m_Destroyed)
			{
				s_Invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + Math.Max(0f, delay) });
			}
		}

		// Due timers fire once, also on disabled behaviours; a destroyed owner drops them.
		static void RunInvokes()
		{
			float now = Time.time + Scheduler.Epsilon;
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.time > now || !s_Invokes.Contains(e))
					continue;
				s_Invokes.Remove(e);
				if (!e.owner.m_Destroyed && !Messages.Send(e.owner, e.method, null))
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
				}
			}
		}
	}

	// The simulated clock: each frame advances by 1/60 s (capped by maximumDeltaTime) times timeScale.
	public class Time
	{
		static float s_Time, s_DeltaTime, s_UnscaledTime, s_FixedTime, s_FixedAccumulator;
		static float s_TimeScale = 1f, s_FixedDeltaTime = 0.02f, s_MaximumDeltaTime = 1f / 3f;
		static int s_FrameCount;
		static bool s_InFixed;

		public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
		public static float deltaTime { get { return s_InFixed ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float unscaledTime { get { return s_UnscaledTime; } }
		public static float unscaledDeltaTime { get { return s_FrameCount > 0 ? Engine.FrameDelta : 0f; } }
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
		public static int frameCount { get { return s_FrameCount; } }

		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }

		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = Math.Max(0.0001f, value); } }

		public static float maximumDeltaTime
		{
			get { return s_MaximumDeltaTime; }
			set { s_MaximumDeltaTime = Math.Max(s_FixedDeltaTime, value); }
		}

		internal static void BeginFrame()
		{
			s_FrameCount++;
			s_UnscaledTime += Engine.FrameDelta;
			s_DeltaTime = Math.Min(Engine.FrameDelta, s_MaximumDeltaTime) * s_TimeScale;
			s_Time += s_DeltaTime;
			s_FixedAccumulator += s_DeltaTime;
		}

		// FixedUpdate steps of fixedDeltaTime catch up with the scaled clock (none while timeScale is 0).
		internal static bool NextFixedStep()
		{
			if (s_FixedAccumulator + 1e-6f < s_FixedDeltaTime)
				return false;
			s_FixedAccumulator -= s_FixedDeltaTime;
			s_FixedTime += s_FixedDeltaTime;
			s_InFixed = true;
			return true;
		}

		internal static void EndFixedStep() { s_InFixed = false; }

		internal static void ResetClock()
		{
			s_Time = s_DeltaTime = s_UnscaledTime = s_FixedTime = s_FixedAccumulator = 0f;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_MaximumDeltaTime = 1f / 3f;
			s_FrameCount = 0;
			s_InFixed = false;
		}
	}

	// Awake / OnEnable / OnDisable / OnDestroy as Unity sends them.
	internal static class Lifecycle
	{
		// Awake once (on the first activation, even when disabled), then OnEnable when enabled.
		internal static void AwakeAndEnable(Component c)
		{
			if (c.m_Destroyed || c.m_GameObject == null || !c.m_GameObject.activeInHierarchy)
				return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				if (mb != null)
				{
					Engine.s_Behaviours.Add(mb);
					Messages.Send(mb, "Awake", null);
				}
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.m_Enabled && !b.m_EnableCalled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
			{
				b.m_EnableCalled = true;
				if (mb != null)
				{
					Messages.Send(mb, "OnEnable", null);
				}
			}
		}

		internal static void Disable(Behaviour b)
		{
			if (b.m_EnableCalled)
			{
				b.m_EnableCalled = false;
				if (b is MonoBehaviour)
				{
					Messages.Send(b, "OnDisable", null);
				}
			}
		}

		// The object just became active in the hierarchy: its active descendants wake and enable, parents first.
		internal static void Activate(GameObject root)
		{
			foreach (GameObject go in GameObject.HierarchyOf(root, false))
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					AwakeAndEnable(c);
				}
			}
		}

		// The object just became inactive in the hierarchy: enabled behaviours get OnDisable, coroutines stop.
		internal static void Deactivate(GameObject root)
		{
			foreach (GameObject go in GameObject.HierarchyOf(root, true))
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					if (c is Behaviour)
					{
						Disable((Behaviour)c);
					}
					if (c is MonoBehaviour)
					{
						Scheduler.Stop((MonoBehaviour)c, co => true);
					}
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed || obj is Transform)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				Deactivate(go);
				foreach (GameObject g in GameObject.HierarchyOf(go, true))
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						DestroyComponent(c);
					}
					g.m_Destroyed = true;
					Engine.s_All.Remove(g);
					Engine.s_Roots.Remove(g);
				}
				go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
			}
			else if (comp != null)
			{
				DestroyComponent(comp);
				comp.m_GameObject?.m_Components.Remove(comp);
			}
			else if (obj is ScriptableObject)
			{
				Messages.Send(obj, "OnDisable", null);
				Messages.Send(obj, "OnDestroy", null);
				Engine.s_ScriptableObjects.Remove((ScriptableObject)obj);
			}
			obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
				return;
			if (c is Behaviour)
			{
				Disable((Behaviour)c);
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Scheduler.Stop(mb, co => true);
				Engine.s_Invokes.RemoveAll(e => ReferenceEquals(e.owner, mb));
				if (mb.m_Awoken)
				{
					Messages.Send(mb, "OnDestroy", null);
				}
			}
			c.m_Destroyed = true;
		}
	}

	// Finds and calls engine messages by name, private ones too, the most-derived declaration first.
	internal static class Messages
	{
		sealed class Candidate
		{
			internal MethodInfo method;
			internal Type param;
			internal object defaultArg;
		}

		static readonly Dictionary<(Type, string), Candidate[]> s_Cache = new Dictionary<(Type, string), Candidate[]>();

		static Candidate[] Candidates(Type type, string name)
		{
			Candidate[] found;
			if (!s_Cache.TryGetValue((type, name), out found))
			{
				List<Candidate> list = new List<Candidate>();
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						ParameterInfo[] ps = m.GetParameters();
						if (m.Name != name || m.IsGenericMethodDefinition || ps.Length > 1 || (ps.Length == 1 && ps[0].ParameterType.IsByRef))
							continue;
						Type pt = ps.Length == 1 ? ps[0].ParameterType : null;
						list.Add(new Candidate { method = m, param = pt, defaultArg = pt != null && pt.IsValueType ? Activator.CreateInstance(pt) : null });
					}
				}
				found = list.ToArray();
				s_Cache[(type, name)] = found;
			}
			return found;
		}

		// With an argument, the most-derived one-parameter method that accepts it, else a parameterless one;
		// without, the other way round (the parameter then gets its default value).
		static Candidate Pick(Type type, string name, object arg)
		{
			Candidate fallback = null;
			foreach (Candidate c in Candidates(type, name))
			{
				if (arg != null && c.param != null && !c.param.IsInstanceOfType(arg))
					continue;
				if ((arg != null) == (c.param != null))
					return c;
				fallback = fallback ?? c;
			}
			return fallback;
		}

		// Sends a message (arg null: none); a method returning IEnumerator runs as a coroutine, as Unity does.
		// Exceptions are logged, not thrown. Returns true when the target has such a method.
		internal static bool Send(Object target, string name, object arg)
		{
			Candidate c = Pick(target.GetType(), name, arg);
			if (c == null)
				return false;
			object result = null;
			try
			{
				result = c.method.Invoke(target, c.param == null ? null : new[] { arg ?? c.defaultArg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, target);
			}
			MonoBehaviour mb = target as MonoBehaviour;
			if (result is IEnumerator && mb != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				Scheduler.Start(mb, (IEnumerator)result);
			}
			return true;
		}
	}
}
