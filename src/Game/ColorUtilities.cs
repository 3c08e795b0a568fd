using OEIFormats;

namespace Game
{
	public static class ColorUtilities
	{
		/// <summary>
		/// The engine color of a color read from the data files.
		/// </summary>
		public static UnityEngine.Color Color(this OEIColor color)
		{
			return new UnityEngine.Color(color.R, color.G, color.B, color.A);
		}

		/// <summary>
		/// An opaque color written as 0xBBGGRR.
		/// </summary>
		public static UnityEngine.Color FromHexBGR24(uint bgr)
		{
			float r = (bgr & 0xFF) / 255f;
			float g = ((bgr >> 8) & 0xFF) / 255f;
			float b = ((bgr >> 16) & 0xFF) / 255f;
			return new UnityEngine.Color(r, g, b, 1f);
		}
	}
}
