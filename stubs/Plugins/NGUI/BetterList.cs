// Stand-in for the NGUI user interface library: its growing list.
using System.Collections.Generic;

/// <summary>NGUI's growing list: a buffer and a size.</summary>
public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	void Grow()
	{
		T[] grown = new T[buffer == null ? 32 : buffer.Length * 2];
		if (buffer != null && size > 0) System.Array.Copy(buffer, grown, size);
		buffer = grown;
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) Grow();
		buffer[size++] = item;
	}

	public void Insert(int index, T item)
	{
		if (buffer == null || size == buffer.Length) Grow();
		if (index < 0 || index >= size) { Add(item); return; }
		System.Array.Copy(buffer, index, buffer, index + 1, size - index);
		buffer[index] = item;
		++size;
	}

	public bool Contains(T item)
	{
		return IndexOf(item) >= 0;
	}

	int IndexOf(T item)
	{
		EqualityComparer<T> comparer = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i) if (comparer.Equals(buffer[i], item)) return i;
		return -1;
	}

	public bool Remove(T item)
	{
		int i = IndexOf(item);
		if (i < 0) return false;
		RemoveAt(i);
		return true;
	}

	public void RemoveAt(int index)
	{
		if (index < 0 || index >= size) return;
		--size;
		System.Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	/// <summary>The items as an array, or null when the list is empty (callers rely on it).</summary>
	public T[] ToArray()
	{
		if (size == 0) return null;
		T[] items = new T[size];
		System.Array.Copy(buffer, items, size);
		return items;
	}
}
