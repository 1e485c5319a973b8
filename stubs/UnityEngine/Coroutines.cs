// Stand-in for Unity's coroutine support (engine not available here): YieldInstruction and its kinds, Coroutine,
// CustomYieldInstruction, AsyncOperation, and the scheduler the frame driver runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	// Waits in scaled time (Time.time).
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	// Yielded, it is polled once a frame until keepWaiting turns false.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		// Real work behind the wait (a web download): the frame driver gives it wall time while it runs.
		internal Task m_Task;

		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal Scheduler.Wait m_Wait;
		internal object m_WaitOn;
		internal float m_Until;
		internal int m_YieldFrame;
		internal int m_YieldPass;

		internal Coroutine()
		{
		}
	}

	// A background operation (a scene load, a web request): done when marked so, or when its task ends.
	public class AsyncOperation : YieldInstruction
	{
		bool m_Done;
		internal float m_Progress;
		internal readonly Task m_Task;

		public AsyncOperation()
		{
		}

		// For stand-ins doing real work: done when the task ends (seen by the frame driver every frame).
		internal AsyncOperation(Task task)
		{
			m_Task = task;
			Scheduler.s_PendingOps.Add(this);
		}

		public event Action<AsyncOperation> completed;

		public bool isDone
		{
			get
			{
				if (!m_Done && m_Task != null && m_Task.IsCompleted)
				{
					SetDone();
				}
				return m_Done;
			}
		}

		public float progress { get { return isDone ? 1f : m_Progress; } }

		public bool allowSceneActivation { get; set; } = true;

		internal void SetDone()
		{
			if (!m_Done)
			{
				m_Done = true;
				m_Progress = 1f;
				completed?.Invoke(this);
			}
		}
	}

	internal static class Scheduler
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Fixed, Coroutine, Async }
		internal enum Phase { Fixed, Update, EndOfFrame }

		// Tolerance for clock comparisons (1/60 s steps do not add up exactly in float).
		internal const float Epsilon = 1e-4f;

		internal static readonly List<Coroutine> s_Running = new List<Coroutine>();
		internal static readonly List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();
		static int s_Pass;

		// As in Unity the routine runs at once up to its first yield.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
			co.m_Stack.Push(routine);
			s_Running.Add(co);
			Step(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_Running.ToArray())
			{
				if (ReferenceEquals(co.m_Owner, owner) && !co.m_Done && match(co))
				{
					Finish(co);
				}
			}
		}

		// A coroutine waiting on this one (yield return StartCoroutine(...)) goes on at once.
		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Running.Remove(co);
			foreach (Coroutine waiter in s_Running.ToArray())
			{
				if (!waiter.m_Done && waiter.m_Wait == Wait.Coroutine && ReferenceEquals(waiter.m_WaitOn, co) && Alive(waiter))
				{
					Step(waiter);
				}
			}
		}

		static bool Alive(Coroutine co)
		{
			return !co.m_Owner.m_Destroyed && co.m_Owner.m_GameObject.activeInHierarchy;
		}

		// Runs the coroutine to its next yield and records what it waits for; a yielded IEnumerator (also a
		// CustomYieldInstruction) runs nested, its caller going on when it ends.
		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, co.m_Owner);
					Finish(co);
					return;
				}
				if (co.m_Done)
					return;
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.m_Stack.Push((IEnumerator)y);
					continue;
				}
				co.m_YieldFrame = Time.frameCount;
				co.m_YieldPass = s_Pass;
				co.m_WaitOn = y;
				co.m_Wait = y is WaitForSeconds ? Wait.Seconds
					: y is WaitForEndOfFrame ? Wait.EndOfFrame
					: y is WaitForFixedUpdate ? Wait.Fixed
					: y is Coroutine && !((Coroutine)y).m_Done && y != co ? Wait.Coroutine
					: y is AsyncOperation ? Wait.Async
					: Wait.NextFrame;
				if (y is WaitForSeconds)
				{
					co.m_Until = Time.time + ((WaitForSeconds)y).m_Seconds;
				}
				return;
			}
		}

		static bool Ready(Coroutine co, Phase phase)
		{
			switch (co.m_Wait)
			{
				case Wait.NextFrame: return phase == Phase.Update && Time.frameCount > co.m_YieldFrame;
				case Wait.Seconds: return phase == Phase.Update && Time.frameCount > co.m_YieldFrame && Time.time + Epsilon >= co.m_Until;
				case Wait.EndOfFrame: return phase == Phase.EndOfFrame && s_Pass > co.m_YieldPass;
				case Wait.Fixed: return phase == Phase.Fixed && s_Pass > co.m_YieldPass;
				case Wait.Coroutine: return phase == Phase.Update && ((Coroutine)co.m_WaitOn).m_Done;
				default: return phase == Phase.Update && ((AsyncOperation)co.m_WaitOn).isDone;
			}
		}

		// Resumes the coroutines whose wait ends at this point of the frame; those of inactive or destroyed owners end.
		internal static void Resume(Phase phase)
		{
			s_Pass++;
			if (phase == Phase.Update)
			{
				s_PendingOps.RemoveAll(op => op.isDone);
			}
			foreach (Coroutine co in s_Running.ToArray())
			{
				if (co.m_Done)
					continue;
				if (!Alive(co))
				{
					Finish(co);
				}
				else if (Ready(co, phase))
				{
					Step(co);
				}
			}
		}

		// Web requests run for real: while one is in flight, give it up to 100 ms of wall time a frame, so that
		// frames do not race past the reply.
		internal static void WaitForRealWork()
		{
			List<Task> tasks = s_PendingOps.ConvertAll(op => op.m_Task).FindAll(t => !t.IsCompleted);
			foreach (Coroutine co in s_Running)
			{
				CustomYieldInstruction custom = co.m_Stack.Count > 0 ? co.m_Stack.Peek() as CustomYieldInstruction : null;
				if (custom != null && custom.m_Task != null && !custom.m_Task.IsCompleted)
				{
					tasks.Add(custom.m_Task);
				}
			}
			if (tasks.Count > 0)
			{
				try
				{
					Task.WaitAny(tasks.ToArray(), 100);
				}
				catch (AggregateException)
				{
				}
			}
		}
	}
}
