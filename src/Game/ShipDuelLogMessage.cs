using System;

namespace Game
{
	/// <summary>
	/// A line of the ship duel log, shown in the console: its kind (volley shots, misses and
	/// damage are played out one after another), how deep it is indented under the line before,
	/// and for a hit the damage done. Listeners hear when the line is shown, and shortly before,
	/// so that a damage sound can start ahead of its line.
	/// </summary>
	public class ShipDuelLogMessage
	{
		public enum MessageType
		{
			Standard,
			CannonFire,
			CannonMiss,
			Damage,
		}

		/// <summary>
		/// How long before its line a damage sound starts, in seconds.
		/// </summary>
		public const float DamageSoundJumpstart = 0.25f;

		public string Text;
		public MessageType Type;
		public int IndentLevel;
		public ShipDamageInfo? DamageInfo;

		public event Action OnMessageShown;
		public event Action OnMessageJumpstart;

		public ShipDuelLogMessage(string text) : this(text, MessageType.Standard, 0, null)
		{
		}

		public ShipDuelLogMessage(string text, MessageType type, int indentLevel, ShipDamageInfo? damageInfo)
		{
			Text = text;
			Type = type;
			IndentLevel = indentLevel;
			DamageInfo = damageInfo;
		}

		public float GetDamageSoundJumpstart()
		{
			return DamageInfo != null ? DamageSoundJumpstart : 0f;
		}

		public void NotifyMessageShown()
		{
			if (OnMessageShown != null)
			{
				OnMessageShown();
			}
		}

		public void NotifyMessageJumpstart()
		{
			if (OnMessageJumpstart != null)
			{
				OnMessageJumpstart();
			}
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
