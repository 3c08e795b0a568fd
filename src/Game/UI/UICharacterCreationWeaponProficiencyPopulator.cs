/*
 * Lists the proficiency unlocks that belong to one weapon meta type, filtered by Style against the
 * character's known unlockables and requirements. Assigning WeaponMetaType rebuilds the list
 * through the nested Populator and then sets the label. Each matching unlock becomes a setter
 * clone, and with HideIfEmpty the whole object is hidden when none are active.
 */
using System.Linq;

using TMPro;
using UnityEngine;

using Onyx;
using Game.GameData;

namespace Game.UI
{
	public class UICharacterCreationWeaponProficiencyPopulator : UICharacterCreationElement
	{
		[SerializeField] private TextMeshPro				m_label;
		
		public UIPopulator									Populator;
		public UICharacterCreationUnlockCategoryPopulator.Style	Style;

		public bool										HideIfEmpty = true;

		private WeaponMetaTypeGameData						m_weaponMetaType;

		public WeaponMetaTypeGameData			WeaponMetaType
		{
			get { return m_weaponMetaType; }
			set
			{
				m_weaponMetaType = value;
				Repopulate();

				if (m_label)
				{
					m_label.text = m_weaponMetaType.GetDisplayName();
				}
			}
		}

		private void Repopulate()
		{
			Populator.ClearClones();

			ClassProgressionTableGameData proficienciesTable = ProgressionTableManagerGameData.Instance.ProficienciesProgressionTable;
			// For each weapon type in the meta type, every unlock in the proficiency table is
			// scanned and kept when its extracted weapon type equals that one.
			for (int weaponTypeIndex = 0; weaponTypeIndex < WeaponMetaType.WeaponTypes.Count; weaponTypeIndex++)
			{
				for (int proficiencyIndex = 0; proficiencyIndex < proficienciesTable.AbilityUnlocks.Length; proficiencyIndex++)
				{
					UnlockableAbility ability = proficienciesTable.AbilityUnlocks[ proficiencyIndex ];
					WeaponTypeGameData weaponProficiency = ExtractWeaponType( proficienciesTable.AbilityUnlocks[ proficiencyIndex ] );
					if (!weaponProficiency.IsNullOrEmpty() && weaponProficiency.Equals( WeaponMetaType.WeaponTypes[ weaponTypeIndex ] ))
					{
						// Styles are exclusive: Available needs the unlock unknown and its
						// requirements met, AlreadyHas needs it known, Unavailable needs its
						// requirements unmet whether known or not, and All takes every match.
						if (Style == UICharacterCreationUnlockCategoryPopulator.Style.Available && !m_character.CoreData.KnownUnlockables.Contains( ability.AddAbility )
							&& ability.RequirementsMet(m_character.CoreData))
						{
							CreateClone(ability);
						}
						else if (Style == UICharacterCreationUnlockCategoryPopulator.Style.AlreadyHas && m_character.CoreData.KnownUnlockables.Contains( ability.AddAbility ))
						{
							CreateClone(ability);
						}
						else if (Style == UICharacterCreationUnlockCategoryPopulator.Style.Unavailable && !ability.RequirementsMet(m_character.CoreData))
						{
							CreateClone(ability);
						}
						else if (Style == UICharacterCreationUnlockCategoryPopulator.Style.All)
						{
							CreateClone(ability);
						}
					}
				}
			}

			if (HideIfEmpty)
			{
				gameObject.SetActive(Populator.ActiveChildCount > 0);
			}
		}

		private void CreateClone(UnlockableAbility ability)
		{
			UICharacterCreationWeaponProficiencySetter clone = Populator.ActivateClone<UICharacterCreationWeaponProficiencySetter>();
			clone.SelectedObject = ability;
		}

		/// <summary>
		/// Reads the weapon type from the first status effect of the unlock's ability; null is
		/// returned when IsNullOrEmpty rejects the ability cast to GenericAbilityGameData or that
		/// first effect.
		/// </summary>
		private static WeaponTypeGameData ExtractWeaponType( UnlockableAbility unlockableAbility )
		{
			GenericAbilityGameData ability = unlockableAbility.AddAbility as GenericAbilityGameData;
			if (ability.IsNullOrEmpty())
			{
				return null;
			}

			StatusEffectGameData statusEffect = ability.StatusEffects.FirstOrDefault();
			if (statusEffect.IsNullOrEmpty())
			{
				return null;
			}

			return CustomGameDataLookup.GetWeaponTypeGameDataObject( statusEffect.WeaponTypeValue );
		}
	}
}
