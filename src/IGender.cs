/// <summary>
/// Anything with a gender that names and lines are chosen by.
/// </summary>
public interface IGender
{
	Game.GameData.Gender Gender { get; }
}
