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
		/// Tells which attack a batched message belongs to: the messages of one attack in a frame
		/// are shown as one.
		/// </summary>
		public class BatchedAttackData
		{
			public AttackBase Attack;
			public DamageInfo DamageInfo;

			public BatchedAttackData(AttackBase attack)
			{
				Attack = attack;
			}

			public BatchedAttackData(DamageInfo damageInfo)
			{
				DamageInfo = damageInfo;
				Attack = damageInfo != null ? damageInfo.Attack : null;
			}

			public object BatchKey
			{
				get { return Attack != null ? (object)Attack : DamageInfo; }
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

		public static ConsoleMessage AddBatchedMessage(string message, GameObject about, Color color, AttackBase attack)
		{
			return AddBatchedMessage(message, about, color, new BatchedAttackData(attack));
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
