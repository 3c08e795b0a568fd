using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Picks character colours from the colour lists of the ColorListManager.
	/// </summary>
	public static class UIColorPairSelector
	{
		/// <summary>
		/// A random colour of the list for the colour type and subrace; white when the list is
		/// missing or empty.
		/// </summary>
		public static Color GetRandomColor(CharacterColorType colorType, Subrace subrace)
		{
			ColorList colors = ColorListManager.GetColorList(colorType, subrace);
			if (colors == null || colors.GetNumColors() == 0)
			{
				return Color.white;
			}
			return colors[Random.Range(0, colors.GetNumColors())];
		}
	}
}
