using UnityEngine;

namespace Game
{
	/// <summary>
	/// Shows an enum field in the inspector as a set of flags to tick rather than one value.
	/// </summary>
	public class EnumFlagsAttribute : PropertyAttribute
	{
		public EnumFlagsAttribute()
		{
		}
	}
}
