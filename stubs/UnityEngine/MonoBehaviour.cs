// Stand-in for the Unity engine: MonoBehaviour (script messages, coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Only these coroutine and Invoke overloads exist here. Unity also has StartCoroutine by
	/// method name, InvokeRepeating and CancelInvoke by name, which this stub lacks.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_enableCalled;
		internal bool m_started;

		internal override void ResetLifecycle()
		{
			m_awoken = false;
			m_enableCalled = false;
			m_started = false;
		}

		internal override void OnEnterWorld()
		{
			EngineHost.RegisterBehaviour(this);
		}

		internal override void OnHierarchyActivated()
		{
			if (!m_awoken)
			{
				m_awoken = true;
				EngineMessages.Call(this, "Awake");
				if (m_destroyed || m_gameObject == null || !m_gameObject.m_activeInHierarchy)
				{
					return;
				}
			}
			if (enabled && !m_enableCalled)
			{
				m_enableCalled = true;
				EngineMessages.Call(this, "OnEnable");
			}
		}

		internal override void OnHierarchyDeactivated()
		{
			if (m_enableCalled)
			{
				m_enableCalled = false;
				EngineMessages.Call(this, "OnDisable");
			}
			StopAllCoroutines();
		}

		internal override void OnEnabledChanged()
		{
			if (enabled && !m_enableCalled)
			{
				if (!m_awoken)
				{
					OnHierarchyActivated();
					return;
				}
				m_enableCalled = true;
				EngineMessages.Call(this, "OnEnable");
			}
			else if (!enabled && m_enableCalled)
			{
				m_enableCalled = false;
				EngineMessages.Call(this, "OnDisable");
			}
		}

		internal override void OnDestroyed()
		{
			StopAllCoroutines();
			CancelInvoke();
			if (m_awoken)
			{
				EngineMessages.Call(this, "OnDestroy");
			}
			EngineHost.UnregisterBehaviour(this);
		}

		// Coroutines -------------------------------------------------------

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (m_gameObject == null || !m_gameObject.m_activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			EngineHost.AddCoroutine(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_owner == this)
			{
				routine.Stop();
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in EngineHost.CoroutinesOf(this))
			{
				if (c.m_root == routine)
				{
					c.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineHost.CoroutinesOf(this))
			{
				c.Stop();
			}
		}

		// Invoke -------------------------------------------------------

		public void Invoke(string methodName, float time)
		{
			EngineHost.AddInvoke(this, methodName, time, -1f);
		}

		public void CancelInvoke()
		{
			EngineHost.CancelInvoke(this, null);
		}
	}

	// Finds and calls the script messages (Awake, Start, Update ...) by name, cached per type, as the engine does.
	internal static class EngineMessages
	{
		private static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();

		public static MethodInfo Find(Type type, string name, int parameterCount)
		{
			(Type, string, int) key = (type, name, parameterCount);
			if (s_cache.TryGetValue(key, out MethodInfo method))
			{
				return method;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
					{
						method = m;
						break;
					}
				}
				if (method != null)
				{
					break;
				}
			}
			s_cache[key] = method;
			return method;
		}

		public static object Invoke(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// Calls a parameterless message; a Start/OnEnable written as IEnumerator runs as a coroutine.
		public static bool Call(MonoBehaviour target, string name)
		{
			MethodInfo method = Find(target.GetType(), name, 0);
			if (method == null)
			{
				return false;
			}
			object result = Invoke(target, method, null);
			// Any parameterless message that returns an IEnumerator starts as a coroutine here,
			// Awake and OnEnable included. In Unity, Awake and OnEnable cannot be coroutines.
			if (result is IEnumerator routine && !target.m_destroyed && target.gameObject.activeInHierarchy)
			{
				target.StartCoroutine(routine);
			}
			return true;
		}

		public static bool Send(MonoBehaviour target, string name, object value)
		{
			MethodInfo method = Find(target.GetType(), name, 1);
			if (method != null)
			{
				Invoke(target, method, new object[] { value });
				return true;
			}
			method = Find(target.GetType(), name, 0);
			if (method != null)
			{
				object result = Invoke(target, method, null);
				if (result is IEnumerator routine && target.gameObject.activeInHierarchy)
				{
					target.StartCoroutine(routine);
				}
				return true;
			}
			return false;
		}

		// For objects that are not behaviours (ScriptableObject): no coroutines.
		public static void CallPlain(object target, string name)
		{
			MethodInfo method = Find(target.GetType(), name, 0);
			if (method != null)
			{
				Invoke(target, method, null);
			}
		}

		public static bool Has(Type type, string name)
		{
			return Find(type, name, 0) != null;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float m_waitUntil;

		public WaitForSecondsRealtime(float time)
		{
			m_waitUntil = Time.realtimeSinceStartup + time;
		}

		public override bool keepWaiting
		{
			get { return Time.realtimeSinceStartup < m_waitUntil; }
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> m_predicate;

		public WaitUntil(Func<bool> predicate)
		{
			m_predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !m_predicate(); }
		}
	}

	// A running coroutine: a stack of nested enumerators and what the top one waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_root;
		private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		private float m_resumeTime;
		private bool m_endOfFrame;
		private Coroutine m_waitCoroutine;
		private AsyncOperation m_waitOperation;
		internal int m_lastStepFrame = -1;
		internal bool m_finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_root = routine;
			m_stack.Push(routine);
		}

		internal bool WaitsForEndOfFrame
		{
			get { return m_endOfFrame; }
		}

		internal void Stop()
		{
			m_finished = true;
		}

		internal bool Ready()
		{
			if (m_finished || m_endOfFrame)
			{
				return false;
			}
			if (m_waitCoroutine != null)
			{
				if (!m_waitCoroutine.m_finished)
				{
					return false;
				}
				m_waitCoroutine = null;
			}
			if (m_waitOperation != null)
			{
				if (!m_waitOperation.isDone)
				{
					return false;
				}
				m_waitOperation = null;
			}
			return Time.time >= m_resumeTime;
		}

		internal void StepEndOfFrame()
		{
			m_endOfFrame = false;
			Step();
		}

		internal void Step()
		{
			m_lastStepFrame = Time.frameCount;
			while (!m_finished)
			{
				IEnumerator top = m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					m_finished = true;
					return;
				}
				if (m_finished)
				{
					return;
				}
				if (!moved)
				{
					m_stack.Pop();
					if (m_stack.Count == 0)
					{
						m_finished = true;
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					m_stack.Push(nested);
					continue;
				}
				if (current is Coroutine other)
				{
					if (!other.m_finished)
					{
						m_waitCoroutine = other;
					}
					return;
				}
				if (current is WaitForSeconds wait)
				{
					m_resumeTime = Time.time + wait.m_Seconds;
					return;
				}
				if (current is WaitForEndOfFrame)
				{
					m_endOfFrame = true;
					return;
				}
				if (current is AsyncOperation operation)
				{
					m_waitOperation = operation;
					return;
				}
				return;
			}
		}
	}
}
