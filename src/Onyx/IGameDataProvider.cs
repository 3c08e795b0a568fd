using System;

namespace Onyx
{
	/// <summary>
	/// What the game data components resolve their ID references through (the game data manager).
	/// </summary>
	public interface IGameDataProvider
	{
		GameDataObject GetGameDataObject(Guid id);
	}
}
