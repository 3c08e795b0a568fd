using System;
using System.Collections.Generic;
using System.Text;
using Game;
using UnityEngine;

namespace Onyx
{
	/// <summary>
	/// The game's message log: the messages shown to the player (combat results, ability use,
	/// experience, ...), newest last, up to MaxMessages. Batched messages that belong to the same
	/// batch (one attack) within a frame are joined into one message at the end of the frame.
	/// Windows that show the log listen to OnMessageAdded.
	/// </summary>
	public class Console : SingletonBehavior<Console>
	{
		public int MaxMessages = 200;

		public event Action<ConsoleMessage> OnMessageAdded;

		private readonly List<ConsoleMessage> m_messages = new List<ConsoleMessage>();

		private readonly List<object> m_batchKeys = new List<object>();
		private readonly Dictionary<object, ConsoleMessage> m_batches = new Dictionary<object, ConsoleMessage>();

		public void AddMessage(ConsoleMessage message)
		{
			if (message == null)
			{
				return;
			}
			m_messages.Add(message);
			while (m_messages.Count > MaxMessages)
			{
				m_messages.RemoveAt(0);
			}
			Debug.Log("[Console] " + message.Message);
			if (OnMessageAdded != null)
			{
				OnMessageAdded(message);
			}
		}

		/// <summary>
		/// Adds the message to the batch of the key; the batch is added as one message, its lines
		/// in the order they came, at the end of the frame.
		/// </summary>
		public void AddBatchedMessage(ConsoleMessage message, object batchKey)
		{
			if (message == null)
			{
				return;
			}
			if (batchKey == null)
			{
				AddMessage(message);
				return;
			}
			ConsoleMessage batch;
			if (m_batches.TryGetValue(batchKey, out batch))
			{
				batch.Message += "\n" + message.Message;
			}
			else
			{
				m_batches[batchKey] = message;
				m_batchKeys.Add(batchKey);
			}
		}

		protected override void OnyxLateUpdate()
		{
			base.OnyxLateUpdate();
			FlushBatchedMessages();
		}

		public void FlushBatchedMessages()
		{
			for (int i = 0; i < m_batchKeys.Count; i++)
			{
				AddMessage(m_batches[m_batchKeys[i]]);
			}
			m_batchKeys.Clear();
			m_batches.Clear();
		}

		public void Clear()
		{
			m_messages.Clear();
			m_batchKeys.Clear();
			m_batches.Clear();
		}
	}
}
