using Onyx;

/// <summary>
/// A live instance made from a game data record (an ability, an item, an event).
/// </summary>
public interface IGameDataInstance
{
	GameDataObject GetGameData();
}
