using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Base of the setters that choose a piece of the character's look.
	/// </summary>
	public abstract class UICharacterCreationAppearanceSetter : UICharacterCreationToggleSetter
	{
		/// <summary>
		/// The model pieces that can be chosen.
		/// </summary>
		public enum AppearanceType
		{
			Head,
			Hair,
			FacialHair,
		}

		/// <summary>
		/// The portrait last picked in the window; the customization page commits it when it is
		/// skipped. 0 or below means none.
		/// </summary>
		public static int s_pendingPortraitIndex = -1;
	}
}
