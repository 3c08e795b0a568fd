using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// An action bar button that opens a row of further buttons (a submenu) above it. The row is
	/// placed against PointerSprite and tells the button when it hides.
	/// </summary>
	public class UIAbilityBarSubmenuButton : UIAbilityBarButton
	{
		[Tooltip("The part of the button that the submenu row points at.")]
		public UIWidget PointerSprite;

		/// <summary>
		/// Whether the button's submenu row is shown.
		/// </summary>
		public bool SubrowShown { get; private set; }

		public void NotifySubrowShown()
		{
			SubrowShown = true;
		}

		/// <summary>
		/// Called by the submenu row when it hides.
		/// </summary>
		public void NotifySubrowHidden()
		{
			SubrowShown = false;
		}

		/// <summary>
		/// Opens the row above this button's row with the buttons of its submenu, or closes it when
		/// it is shown.
		/// </summary>
		public override void Trigger()
		{
			if (!m_button.enabled)
			{
				return;
			}
			int level = Owner != null && Owner.Owner != null ? Owner.Owner.SubLevel + 1 : 1;
			if (SubrowShown)
			{
				UIAbilityBar.Instance.UnlockSubrow(level);
				UIAbilityBar.Instance.HideSubrow(level);
				return;
			}
			UIAbilityBarRow row = UIAbilityBar.Instance.ShowSubrow(level, this);
			if (row == null)
			{
				return;
			}
			row.Populate(0);
			string identification = string.Empty;
			switch (m_Action)
			{
				case AbilityBarButtonType.SubmenuWeaponSets:
					row.AddWeaponSetSets();
					break;
				case AbilityBarButtonType.SubmenuItems:
					row.AddItemSets();
					break;
				case AbilityBarButtonType.SubmenuSpells:
					row.AddClassSpellSets(m_targetIndex, out identification);
					break;
				case AbilityBarButtonType.SubmenuClassPoolAbilities:
					row.AddClassPoolAbilitySets((CharacterClass)m_target, false);
					break;
				case AbilityBarButtonType.SubmenuModalGroup:
					row.AddModalSet(m_target as ModalGroupGameData);
					break;
				case AbilityBarButtonType.SubmenuChants:
					row.AddChantsSet();
					break;
				case AbilityBarButtonType.SubmenuHotkeys:
					row.AddHotkeySet();
					break;
			}
			row.SetIdentification(identification);
		}
	}
}
