using System;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A colour with a replacement for the colourblind mode option.
	/// </summary>
	[Serializable]
	public class ColorblindColor
	{
		public Color Normal;

		public Color Colorblind;

		public ColorblindColor(Color normal, Color colorblind)
		{
			Normal = normal;
			Colorblind = colorblind;
		}

		/// <summary>
		/// The colour for the current colourblind mode setting.
		/// </summary>
		public Color Get()
		{
			bool colorblindMode = GameState.Option != null && GameState.Option.GetOption(GameOption.BoolOption.COLORBLIND_MODE);
			return colorblindMode ? Colorblind : Normal;
		}
	}
}
