using System;

namespace Game
{
	/// <summary>
	/// The header values of a save game that a save list shows and checks.
	/// </summary>
	public interface ISaveGameMetadata
	{
		string PlayerName { get; }

		string MapName { get; }

		int Chapter { get; }

		DateTime RealTimestamp { get; }

		bool GameComplete { get; }

		bool IsSaveValidForCurrentPackage();
	}
}
