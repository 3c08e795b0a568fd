using UnityEngine;

namespace Game
{
	/// <summary>
	/// What the input layer knows about keys themselves.
	/// </summary>
	public static class MappedInput
	{
		/// <summary>
		/// Shift, control, alt and command are held together with other keys rather than bound alone.
		/// </summary>
		public static bool IsModifierKey(KeyCode key)
		{
			switch (key)
			{
				case KeyCode.LeftShift:
				case KeyCode.RightShift:
				case KeyCode.LeftControl:
				case KeyCode.RightControl:
				case KeyCode.LeftAlt:
				case KeyCode.RightAlt:
				case KeyCode.AltGr:
				case KeyCode.LeftCommand:
				case KeyCode.RightCommand:
					return true;
				default:
					return false;
			}
		}
	}
}
