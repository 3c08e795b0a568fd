using UnityEngine;

namespace Game
{
	/// <summary>
	/// The game's calls to put text in the message log (Onyx.Console). The message is made and
	/// returned even when no log is in the scene, so callers can still set its tooltip and click.
	/// </summary>
	public static class Console
	{
		/// <summary>
		/// Tells which attack (or which damage of an attack) a batched message belongs to: the
		/// messages of one batch in a frame are shown as one.
		/// </summary>
		public class BatchedAttackData
		{
			public object BatchKey { get; private set; }

			public BatchedAttackData(object attackOrDamage)
			{
				BatchKey = attackOrDamage;
			}
		}

		public static string Format(string format, params object[] args)
		{
			if (string.IsNullOrEmpty(format) || args == null || args.Length == 0)
			{
				return format ?? string.Empty;
			}
			return string.Format(format, args);
		}

		public static ConsoleMessage AddMessage(string message)
		{
			return AddMessage(message, Color.white);
		}

		public static ConsoleMessage AddMessage(string message, Color color)
		{
			ConsoleMessage consoleMessage = new ConsoleMessage(message, color);
			if (Onyx.Console.Instance != null)
			{
				Onyx.Console.Instance.AddMessage(consoleMessage);
			}
			return consoleMessage;
		}

		/// <summary>
		/// A message about the object (kept as the message's data).
		/// </summary>
		public static ConsoleMessage AddMessage(string message, GameObject about)
		{
			return AddMessage(message, about, Color.white);
		}

		public static ConsoleMessage AddMessage(string message, GameObject about, Color color)
		{
			ConsoleMessage consoleMessage = new ConsoleMessage(message, color, about);
			if (Onyx.Console.Instance != null)
			{
				Onyx.Console.Instance.AddMessage(consoleMessage);
			}
			return consoleMessage;
		}

		/// <summary>
		/// A message batched with the others of the attack (or of the batch data) in this frame.
		/// </summary>
		public static ConsoleMessage AddBatchedMessage(string message, GameObject about, Color color, object attack)
		{
			BatchedAttackData batch = attack as BatchedAttackData;
			return AddBatchedMessage(message, about, color, batch ?? new BatchedAttackData(attack));
		}

		public static ConsoleMessage AddBatchedMessage(string message, GameObject about, Color color, BatchedAttackData batch)
		{
			ConsoleMessage consoleMessage = new ConsoleMessage(message, color, about);
			if (Onyx.Console.Instance != null)
			{
				Onyx.Console.Instance.AddBatchedMessage(consoleMessage, batch != null ? batch.BatchKey : null);
			}
			return consoleMessage;
		}
	}
}
