using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// One colour picker of a colour category (e.g. the left one for skin, the right one for the
	/// second skin colour). Some categories show only one of their two pickers.
	/// </summary>
	public class UICharacterCreationColorSelector : MonoBehaviour
	{
		public CharacterColorType ColorType;

		/// <summary>
		/// Whether the picker is shown and in use.
		/// </summary>
		public bool IsSelectorEnabled()
		{
			return isActiveAndEnabled;
		}
	}
}
