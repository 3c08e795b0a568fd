using System.Collections.Generic;

namespace Onyx
{
	/// <summary>
	/// Pool of plain objects of one type. Freed objects are handed out again before new ones are
	/// made; the caller resets an object it allocates.
	/// </summary>
	public class ObjectPool<T> : IMemoryPool where T : class, new()
	{
		private Stack<T> m_pool;
		private int m_allocatedObjectCount;

		public ObjectPool(int capacity)
		{
			m_pool = new Stack<T>(capacity);
		}

		public T Allocate()
		{
			++m_allocatedObjectCount;
			return (m_pool.Count > 0) ? m_pool.Pop() : new T();
		}

		/// <summary>
		/// Callers free each allocated object exactly once.
		/// </summary>
		public void Free(T obj)
		{
			if (obj != null)
			{
				--m_allocatedObjectCount;
				m_pool.Push(obj);
			}
		}

		public object AllocateObject()
		{
			return Allocate();
		}

		public void FreeObject(object obj)
		{
			Free(obj as T);
		}

		public int TotalAllocatedObjects
		{
			get { return m_allocatedObjectCount; }
		}
	}
}
