/// <summary>
/// Anything with a name shown to the player; the name may depend on the gender it is said for.
/// </summary>
public interface IDisplayName
{
	string GetName(Game.GameData.Gender gender);
}
