using System;

namespace Game
{
	/// <summary>
	/// Thrown when an argument that must hold a value is null or empty (e.g. an empty data object).
	/// </summary>
	public class ArgumentNullOrEmptyException : ArgumentException
	{
		public ArgumentNullOrEmptyException(string paramName)
			: base("Value cannot be null or empty.", paramName)
		{
		}
	}
}
