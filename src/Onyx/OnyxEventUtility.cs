using System;

namespace Onyx
{
	public static class OnyxEventUtility
	{
		/// <summary>
		/// Unsubscribes the handler if the event exists; a null event (an owner already torn down)
		/// is skipped.
		/// </summary>
		public static void UnsubscribeSafe<TDelegate>(this OnyxEventBase<TDelegate> onyxEvent, TDelegate handler) where TDelegate : Delegate
		{
			if (onyxEvent != null)
			{
				onyxEvent.Unsubscribe(handler);
			}
		}
	}
}
