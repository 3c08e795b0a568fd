/*
 * Lists the proficiencies a CharacterStats object has, one line clone per matching entry of the
 * proficiency progression table. Unless m_populateManually is set, it fills itself on start and
 * whenever the parent selector's selection changes. Otherwise a caller such as the character
 * creation summary calls Populate directly.
 */
using UnityEngine;

using Onyx;

using Game.GameData;

namespace Game.UI
{
	public class UICharacterProficiencyPopulator : UIParentSelectorListenerPopulator<CharacterStats>
	{
		[SerializeField] private bool				m_populateManually;

		private UnlockableAbility[]				m_allProficiencies
		{
			get { return ProgressionTableManagerGameData.Instance.ProficienciesProgressionTable.AbilityUnlocks; }
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();

			if (!m_populateManually)
			{
				Repopulate();
			}
		}

		protected override void NotifySelectionChanged( CharacterStats selection )
		{
			base.NotifySelectionChanged( selection );

			if (!m_populateManually)
			{
				Repopulate();
			}
		}

		public void Populate( CharacterStats characterStats )
		{
			base.Populate( 0 );

			for (int i = 0; i < m_allProficiencies.Length; i++)
			{
				UnlockableAbility proficiency = m_allProficiencies[ i ];
				if (BaseProgressionTableGameData.CharacterHasAbility( proficiency.AddAbility, characterStats ))
				{
					// The clone is requested with the table index i, not a running count of
					// matches.
					UICharacterProficiencyLine line = ActivateClone<UICharacterProficiencyLine>( i );
					line.SelectedObject = proficiency;
					line.gameObject.name = "Proficiency_" + IDisplayNameUtilities.GetName( proficiency );
				}
			}
		}

		private void Repopulate()
		{
			Populate( ParentSelector.SelectedObject );
		}
	}
}
