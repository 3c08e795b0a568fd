using Game.GameData;

namespace Game.UI
{
	/// <summary>
	/// One option of the drop-down that picks the order in which a character's decision trees are
	/// tried. ToString gives the localized name that the drop-down shows; the description is
	/// looked up when the option is hovered.
	/// </summary>
	public struct UIAIDecisionTreeSelectionTypeDropdownData
	{
		public AIDecisionTreeSelectionType Setting;
		public int NameStringID;
		public StringTableType NameStringTable;
		public int DescStringID;
		public StringTableType DescStringTable;

		public UIAIDecisionTreeSelectionTypeDropdownData(AIDecisionTreeSelectionType setting, StringTableType nameTableType, int nameStringID, StringTableType descTableType, int descStringID)
		{
			this.Setting = setting;
			this.NameStringID = nameStringID;
			this.NameStringTable = nameTableType;
			this.DescStringID = descStringID;
			this.DescStringTable = descTableType;
		}

		public override string ToString()
		{
			return StringTableManager.GetText(NameStringTable, NameStringID);
		}
	}
}
