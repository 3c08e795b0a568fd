// Stand-in for the maker's data-format library (OEIFormats): a colour as the data files store it,
// four float channels.
using System;

namespace OEIFormats
{
	[Serializable]
	public class OEIColor
	{
		public float R { get; set; }
		public float G { get; set; }
		public float B { get; set; }
		public float A { get; set; }

		public OEIColor()
		{
		}

		public override string ToString()
		{
			return "RGBA(" + R + ", " + G + ", " + B + ", " + A + ")";
		}
	}
}
