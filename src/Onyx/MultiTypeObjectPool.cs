using System;
using System.Collections.Generic;

namespace Onyx
{
	/// <summary>
	/// Pool of objects of many types, one free list per concrete type. Allocate takes the type to
	/// make; Free puts an object back on the list of its runtime type.
	/// </summary>
	public class MultiTypeObjectPool
	{
		private Dictionary<Type, Stack<object>> m_pools;
		private int m_capacityPerType;
		private int m_allocatedObjectCount;

		public MultiTypeObjectPool(int typeCapacity, int capacityPerType)
		{
			m_pools = new Dictionary<Type, Stack<object>>(typeCapacity);
			m_capacityPerType = capacityPerType;
		}

		public object Allocate(Type type)
		{
			Stack<object> pool;
			++m_allocatedObjectCount;
			if (m_pools.TryGetValue(type, out pool) && pool.Count > 0)
			{
				return pool.Pop();
			}
			return Activator.CreateInstance(type);
		}

		/// <summary>
		/// Callers free each allocated object exactly once.
		/// </summary>
		public void Free(object obj)
		{
			if (obj == null)
			{
				return;
			}
			Stack<object> pool;
			Type type = obj.GetType();
			if (!m_pools.TryGetValue(type, out pool))
			{
				pool = new Stack<object>(m_capacityPerType);
				m_pools.Add(type, pool);
			}
			--m_allocatedObjectCount;
			pool.Push(obj);
		}
	}
}
