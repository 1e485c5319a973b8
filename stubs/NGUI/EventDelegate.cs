// Stand-in for NGUI (the UI plug-in): EventDelegate, a callback kept in a list; not NGUI's own code.
// Written from the game's calls.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback mCallback;

	private EventDelegate(Callback call)
	{
		mCallback = call;
	}

	private void Execute()
	{
		if (mCallback != null)
		{
			mCallback();
		}
	}

	/// <summary>Adds the callback unless the list has it already; returns its entry.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null)
		{
			return null;
		}
		foreach (EventDelegate del in list)
		{
			if (del.mCallback == callback)
			{
				return del;
			}
		}
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	/// <summary>Removes the callback's entry; false when the list does not have it.</summary>
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return false;
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].mCallback == callback)
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	/// <summary>Runs every entry in order; entries added or removed meanwhile take effect next time.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		foreach (EventDelegate del in list.ToArray())
		{
			del.Execute();
		}
	}
}
