using System.Collections.Generic;

/// <summary>
/// A first-in first-out queue that can also be read and taken from at any position. Push adds at
/// the back; Pop and Peek without an index work on the front (the oldest item). Reading or taking
/// past the ends gives default(T) (null for classes), so an empty queue can be peeked safely.
/// </summary>
public class ListQueue<T>
{
	#region Variable
	private List<T> m_ltItem = new List<T>();
	#endregion

	#region Properties
	/// <summary>
	/// Number of items waiting.
	/// </summary>
	public int Count
	{
		get { return m_ltItem.Count; }
	}
	#endregion

	#region Queue
	/// <summary>
	/// Adds the item at the back.
	/// </summary>
	public void Push(T item)
	{
		m_ltItem.Add(item);
	}

	/// <summary>
	/// Takes the front item out and returns it; default(T) when the queue is empty.
	/// </summary>
	public T Pop()
	{
		return Pop(0);
	}

	/// <summary>
	/// Takes the item at index out (0 is the front) and returns it; default(T) when there is none.
	/// </summary>
	public T Pop(int index)
	{
		if (index < 0 || index >= m_ltItem.Count)
		{
			return default(T);
		}

		T item = m_ltItem[index];
		m_ltItem.RemoveAt(index);
		return item;
	}

	/// <summary>
	/// Returns the front item without taking it; default(T) when the queue is empty.
	/// </summary>
	public T Peek()
	{
		return Peek(0);
	}

	/// <summary>
	/// Returns the item at index (0 is the front) without taking it; default(T) when there is none.
	/// </summary>
	public T Peek(int index)
	{
		if (index < 0 || index >= m_ltItem.Count)
		{
			return default(T);
		}

		return m_ltItem[index];
	}

	/// <summary>
	/// Whether the item is waiting in the queue.
	/// </summary>
	public bool Contains(T item)
	{
		return m_ltItem.Contains(item);
	}

	/// <summary>
	/// Empties the queue.
	/// </summary>
	public void Clear()
	{
		m_ltItem.Clear();
	}
	#endregion
}
