using System;

namespace Game
{
	/// <summary>
	/// Marks a component or field that designers should no longer use, with a note saying what
	/// replaces it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
	public class DesignerObsoleteAttribute : Attribute
	{
		public string Message { get; private set; }

		public DesignerObsoleteAttribute(string message)
		{
			Message = message;
		}
	}
}
