using System;

namespace Onyx
{
	/// <summary>
	/// Thrown when a game data bundle's JSON does not have the layout the parser expects.
	/// </summary>
	public class GameDataBundleLoadException : Exception
	{
		public GameDataBundleLoadException(string message) : base(message)
		{
		}
	}
}
