using Game.GameData;

namespace Game.UI
{
	/// <summary>
	/// One option of the auto attack drop-down in the AI customizer. ToString gives the setting's
	/// localized name; its description is looked up when the option is hovered.
	/// </summary>
	public struct UICharacterAutoAttackDropdownData
	{
		public AutoAttackType Setting;

		public UICharacterAutoAttackDropdownData(AutoAttackType setting)
		{
			this.Setting = setting;
		}

		public override string ToString()
		{
			return GuiStringTable.GetEnumText("AutoAttackType_", Setting);
		}
	}
}
