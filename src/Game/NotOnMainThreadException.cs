/*
 * Exception whose message always states that the call cannot run off the main thread.
 */
using System;

namespace Game
{
	public class NotOnMainThreadException : Exception
	{
		override public string Message
		{
			get
			{
				return "This method is not thread-safe and cannot be used outside of the main thread.";
			}
		}
	}
}
