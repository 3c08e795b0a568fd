using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// One line of the game's message log: its text and colour, the data it tells about (e.g. a
	/// ship duel event or an item), what its tooltip shows, and what a click on it does.
	/// </summary>
	public class ConsoleMessage
	{
		public string Message;

		/// <summary>
		/// The text shown instead of Message in the verbose log, if set.
		/// </summary>
		public string VerboseMessage;

		public Color Color = Color.white;

		/// <summary>
		/// Which log view shows the message.
		/// </summary>
		public ConsoleState State = ConsoleState.Both;

		/// <summary>
		/// The data the message tells about, for the windows that show it in their own way.
		/// </summary>
		public object UserData;

		/// <summary>
		/// Shown as the message's tooltip, if set.
		/// </summary>
		public object TooltipObject;

		/// <summary>
		/// Called when the message is clicked, if set.
		/// </summary>
		public Action OnClickCallback;

		public ConsoleMessage(string message, Color color)
		{
			Message = message ?? string.Empty;
			Color = color;
		}

		public ConsoleMessage(string message, Color color, object userData)
			: this(message, color)
		{
			UserData = userData;
		}

		public ConsoleMessage(string message, string verboseMessage, ConsoleState state, Color color)
			: this(message, color)
		{
			VerboseMessage = verboseMessage;
			State = state;
		}
	}
}
