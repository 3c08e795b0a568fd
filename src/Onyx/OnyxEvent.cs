/*
 * Three event types, for zero, one and two arguments, each adding Trigger and the + and -
 * operators on top of the handler list in OnyxEventBase. Trigger calls the handlers only when at
 * least one is subscribed, so triggering an empty event does nothing.
 */
using System;

namespace Onyx
{
	/// <summary>
	/// An event without arguments. Handlers are added with Subscribe (or +=) and called by Trigger.
	/// </summary>
	public class OnyxEvent : OnyxEventBase<Action>
	{
		public void Trigger()
		{
			// Reading the field once into a local lets the null check and the call see the same
			// delegate, even if a handler changes the subscriptions.
			Action handlers = m_handlers;
			if (handlers != null)
			{
				handlers();
			}
		}

		public static OnyxEvent operator +(OnyxEvent onyxEvent, Action handler)
		{
			// The operator changes this same instance and returns it, so evt += handler leaves the
			// field pointing at the same event; a null event throws.
			onyxEvent.Subscribe(handler);
			return onyxEvent;
		}

		public static OnyxEvent operator -(OnyxEvent onyxEvent, Action handler)
		{
			onyxEvent.Unsubscribe(handler);
			return onyxEvent;
		}
	}

	/// <summary>
	/// An event with one argument.
	/// </summary>
	public class OnyxEvent<T> : OnyxEventBase<Action<T>>
	{
		public void Trigger(T arg)
		{
			Action<T> handlers = m_handlers;
			if (handlers != null)
			{
				handlers(arg);
			}
		}

		public static OnyxEvent<T> operator +(OnyxEvent<T> onyxEvent, Action<T> handler)
		{
			onyxEvent.Subscribe(handler);
			return onyxEvent;
		}

		public static OnyxEvent<T> operator -(OnyxEvent<T> onyxEvent, Action<T> handler)
		{
			onyxEvent.Unsubscribe(handler);
			return onyxEvent;
		}
	}

	/// <summary>
	/// An event with two arguments.
	/// </summary>
	public class OnyxEvent<T1, T2> : OnyxEventBase<Action<T1, T2>>
	{
		public void Trigger(T1 arg1, T2 arg2)
		{
			Action<T1, T2> handlers = m_handlers;
			if (handlers != null)
			{
				handlers(arg1, arg2);
			}
		}

		public static OnyxEvent<T1, T2> operator +(OnyxEvent<T1, T2> onyxEvent, Action<T1, T2> handler)
		{
			onyxEvent.Subscribe(handler);
			return onyxEvent;
		}

		public static OnyxEvent<T1, T2> operator -(OnyxEvent<T1, T2> onyxEvent, Action<T1, T2> handler)
		{
			onyxEvent.Unsubscribe(handler);
			return onyxEvent;
		}
	}
}
