using UnityEngine;

namespace Game
{
	/// <summary>
	/// What is under the mouse this frame and which cursor to show: the character, usable object
	/// or other object hovered, the cursor the hovered things ask for, and the input mode (plain,
	/// or picking an ability to empower).
	/// </summary>
	public static class GameCursor
	{
		public enum CursorType
		{
			Normal,
			Interact,
			Attack,
			AttackAdvantage,
			NoWalk,
			Walk,
		}

		public enum InputMode
		{
			Default,
			Empowering,
			EmpoweredCasting,
		}

		public static GameObject CharacterUnderCursor { get; set; }

		/// <summary>
		/// A character that takes the place of the one under the cursor, e.g. while targeting.
		/// </summary>
		public static GameObject OverrideCharacterUnderCursor { get; set; }

		public static GameObject GenericUnderCursor { get; set; }

		public static Usable UnusableUnderCursor { get; set; }

		public static CursorType DesiredCursor { get; set; }

		public static InputMode CurrentMode { get; set; }

		/// <summary>
		/// The character whose ability is being empowered.
		/// </summary>
		public static CharacterStats CachedEmpowerCharacter { get; set; }
	}
}
