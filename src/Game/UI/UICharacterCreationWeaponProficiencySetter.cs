using Game.GameData;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Toggle that picks one weapon proficiency on the proficiency page; it shows the
	/// proficiency's name.
	/// </summary>
	public class UICharacterCreationWeaponProficiencySetter : UICharacterCreationAbilitySetter
	{
		[SerializeField]
		private TextMeshPro m_label;

		public override void ReloadAbility()
		{
			base.ReloadAbility();

			if (m_label)
			{
				m_label.text = SelectedObject != null ? SelectedObject.GetName(Gender.Neuter) : string.Empty;
			}
		}
	}
}
