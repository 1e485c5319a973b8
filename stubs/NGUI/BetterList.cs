// Stand-in for NGUI (the UI plug-in): BetterList<T>, a growable array used as a stack; not NGUI's own code.
// Written from the game's calls.
using System.Collections.Generic;

public class BetterList<T>
{
	private T[] mBuffer = new T[8];

	/// <summary>Number of items in the list.</summary>
	public int size;

	public T this[int i]
	{
		get
		{
			CheckIndex(i);
			return mBuffer[i];
		}
		set
		{
			CheckIndex(i);
			mBuffer[i] = value;
		}
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; i++)
		{
			yield return mBuffer[i];
		}
	}

	public void Add(T item)
	{
		if (size == mBuffer.Length)
		{
			System.Array.Resize(ref mBuffer, mBuffer.Length * 2);
		}
		mBuffer[size++] = item;
	}

	public bool Contains(T item)
	{
		return System.Array.IndexOf(mBuffer, item, 0, size) >= 0;
	}

	public void Clear()
	{
		System.Array.Clear(mBuffer, 0, size);
		size = 0;
	}

	/// <summary>Removes and returns the last item; default when the list is empty.</summary>
	public T Pop()
	{
		if (size == 0)
		{
			return default(T);
		}
		T item = mBuffer[--size];
		mBuffer[size] = default(T);
		return item;
	}

	private void CheckIndex(int i)
	{
		if (i < 0 || i >= size)
		{
			throw new System.ArgumentOutOfRangeException(nameof(i));
		}
	}
}
