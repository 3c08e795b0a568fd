using Game.GameData;

namespace Game
{
	/// <summary>
	/// Something with its own wording for the line a stat check shows in dialogue.
	/// </summary>
	public interface IStatCheckDisplayName
	{
		string GetNameForStatCheck( Gender gender );
	}
}
