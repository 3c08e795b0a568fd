/*
 * Field-only property attribute that marks a field read-only either always or at run time only.
 * The parameterless constructor leaves ReadOnlyMode at Always, the enum's default value.
 */
using UnityEngine;

namespace Game {
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class ReadOnlyPropertyAttribute : PropertyAttribute 
	{
		public enum Mode
		{
			Always,
			RuntimeOnly,
		}

		public readonly Mode ReadOnlyMode;

		public ReadOnlyPropertyAttribute()
		{}

		public ReadOnlyPropertyAttribute(Mode mode)
		{
			ReadOnlyMode = mode;
		}

    }
}
