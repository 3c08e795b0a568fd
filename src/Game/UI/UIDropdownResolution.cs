using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The options screen's list of screen resolutions. MyResolution is one entry, as the game
	/// options keep the chosen one.
	/// </summary>
	public class UIDropdownResolution : MonoBehaviour
	{
		public class MyResolution
		{
			public int Width;
			public int Height;
			public int RefreshRate;

			public MyResolution(int width, int height, int refreshRate)
			{
				Width = width;
				Height = height;
				RefreshRate = refreshRate;
			}

			public override string ToString()
			{
				return Width + "x" + Height + "@" + RefreshRate;
			}
		}
	}
}
