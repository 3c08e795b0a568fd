using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A key together with the modifier keys held with it (e.g. Ctrl+Shift+A). Two key controls
	/// with the same key and the same modifiers are equal, so they can key a dictionary of bindings.
	/// </summary>
	public class KeyControl
	{
		public KeyCode KeyCode = KeyCode.None;

		public readonly List<KeyCode> Modifiers = new List<KeyCode>();

		public KeyControl()
		{
		}

		public KeyControl(KeyCode keyCode, params KeyCode[] modifiers)
		{
			KeyCode = keyCode;
			if (modifiers != null)
			{
				for (int i = 0; i < modifiers.Length; i++)
				{
					AddModifier(modifiers[i]);
				}
			}
		}

		public KeyControl(KeyControl other)
		{
			if (other != null)
			{
				KeyCode = other.KeyCode;
				Modifiers.AddRange(other.Modifiers);
			}
		}

		public void AddModifier(KeyCode modifier)
		{
			if (modifier != KeyCode.None && !Modifiers.Contains(modifier))
			{
				Modifiers.Add(modifier);
			}
		}

		/// <summary>
		/// Takes the other control's key and modifiers out of this one's modifiers.
		/// </summary>
		public void RemoveModifiers(KeyControl other)
		{
			if (other == null)
			{
				return;
			}
			Modifiers.Remove(other.KeyCode);
			for (int i = 0; i < other.Modifiers.Count; i++)
			{
				Modifiers.Remove(other.Modifiers[i]);
			}
		}

		public override bool Equals(object obj)
		{
			KeyControl other = obj as KeyControl;
			if (other == null || other.KeyCode != KeyCode || other.Modifiers.Count != Modifiers.Count)
			{
				return false;
			}
			for (int i = 0; i < Modifiers.Count; i++)
			{
				if (!other.Modifiers.Contains(Modifiers[i]))
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			int hash = (int)KeyCode;
			for (int i = 0; i < Modifiers.Count; i++)
			{
				hash ^= (int)Modifiers[i] << 8;
			}
			return hash;
		}

		public override string ToString()
		{
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < Modifiers.Count; i++)
			{
				text.Append(Modifiers[i]).Append('+');
			}
			text.Append(KeyCode);
			return text.ToString();
		}
	}
}
