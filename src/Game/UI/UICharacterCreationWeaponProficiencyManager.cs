/*
 * Builds one weapon proficiency group per WeaponMetaTypeGameData on each enable: old clones are
 * cleared, the list is refilled from the resource manager, and each clone fills itself when its
 * WeaponMetaType is assigned.
 */
using System.Collections.Generic;

using Onyx;
using Game.GameData;

namespace Game.UI
{
	public class UICharacterCreationWeaponProficiencyManager : UIPopulator
	{
		private List<WeaponMetaTypeGameData>	m_weaponMetaTypes = new List<WeaponMetaTypeGameData>();

		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			Repopulate();
		}

		private void Repopulate()
		{
			ClearClones();

			m_weaponMetaTypes.Clear();
			ResourceManager.GetGameDataObjects( m_weaponMetaTypes );
			for (int i = 0; i < m_weaponMetaTypes.Count; i++)
			{
				UICharacterCreationWeaponProficiencyPopulator clone = this.ActivateClone< UICharacterCreationWeaponProficiencyPopulator>();
				clone.WeaponMetaType = m_weaponMetaTypes[i];
			}
		}
	}
}
