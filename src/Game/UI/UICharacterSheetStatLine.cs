using Game.GameData;

namespace Game.UI
{
	/// <summary>
	/// One stat line of the character sheet: it holds the attribute it stands for, and the name,
	/// value and tooltip widgets on the line read it as their selection.
	/// </summary>
	public class UICharacterSheetStatLine : UISelectAnObject<AttributeGameData>
	{
	}
}
