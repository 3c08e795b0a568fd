using System;

namespace Onyx
{
	/// <summary>
	/// The subscriber list shared by OnyxEvent, OnyxEvent&lt;T&gt; and OnyxEvent&lt;T1, T2&gt;. The
	/// handlers are held as one multicast delegate, so a Trigger calls the handlers that were
	/// subscribed when it began, even if one of them subscribes or unsubscribes.
	/// </summary>
	public abstract class OnyxEventBase<TDelegate> where TDelegate : Delegate
	{
		protected TDelegate m_handlers;

		public void Subscribe(TDelegate handler)
		{
			m_handlers = (TDelegate)Delegate.Combine(m_handlers, handler);
		}

		public void Unsubscribe(TDelegate handler)
		{
			m_handlers = (TDelegate)Delegate.Remove(m_handlers, handler);
		}

		/// <summary>
		/// Unsubscribe for teardown code: a handler that is not subscribed is no error.
		/// </summary>
		public void UnsubscribeSafe(TDelegate handler)
		{
			Unsubscribe(handler);
		}

		public void Clear()
		{
			m_handlers = null;
		}
	}
}
