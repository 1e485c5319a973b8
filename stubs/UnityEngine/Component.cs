// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (engine not available here).
using System.Collections;

namespace UnityEngine
{
	// Components are made by AddComponent / Instantiate through reflection; any subclass needs only a parameterless constructor.
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;

		public Component()
		{
		}

		/// <summary>
		/// Gives the stored object even after the component is destroyed, unlike Unity, which
		/// throws a MissingReferenceException.
		/// </summary>
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject != null ? m_GameObject.m_Transform : null; } }

		internal override string NameOf() { return m_GameObject != null ? m_GameObject.name : base.NameOf(); }

		internal override void SetNameOf(string value)
		{
			if (m_GameObject != null)
			{
				m_GameObject.name = value;
			}
			else
			{
				base.SetNameOf(value);
			}
		}

		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(false); }
		public T GetComponentInParent<T>(bool includeInactive) { return m_GameObject.GetComponentInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_EnableCalled;

		public Behaviour()
		{
		}

		// OnEnable / OnDisable follow when the object is active in the hierarchy.
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (value)
				{
					Lifecycle.AwakeAndEnable(this);
				}
				else
				{
					Lifecycle.Disable(this);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;

		/// <summary>
		/// Calling new here logs nothing, unlike Unity, which warns that a MonoBehaviour must be
		/// added with AddComponent and not created with new.
		/// </summary>
		public MonoBehaviour()
		{
		}

		// ---- coroutines (see Scheduler) ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null || m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive (or the routine is null).");
				return null;
			}
			return Scheduler.Start(this, routine);
		}

		// Stops the coroutine started with this very iterator instance (a new iterator stops nothing).
		public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, c => ReferenceEquals(c.m_Routine, routine)); }
		public void StopAllCoroutines() { Scheduler.Stop(this, c => true); }

		// ---- Invoke timers by method name (scaled time) ----

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
		public void CancelInvoke(string methodName) { Engine.s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName); }
	}
}
