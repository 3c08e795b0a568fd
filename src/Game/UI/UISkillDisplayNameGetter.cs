/*
 * Sets a database-string label to the selected skill's display name, using the skill's string
 * table and a neuter gender.
 */
using Onyx;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	[ClassTooltip("Displays the Display Name of the selected Skill.")]
	[RequireComponent(typeof(DatabaseStringLabel))]
	public class UISkillDisplayNameGetter : UIParentSelectorListener<SkillGameData>
	{
		private DatabaseStringLabel m_label;

		protected override void NotifySelectionChanged(SkillGameData selection)
		{
			base.NotifySelectionChanged(selection);

			// The label is fetched, or added if absent, on first use because it is not cached in
			// Awake.
			if (m_label == null)
			{
				m_label = ResourceManager.GetOrAddComponent<DatabaseStringLabel>(gameObject);
			}
			m_label.SetString(selection.SkillComponent.DisplayNameStringTable, selection.DisplayName, Gender.Neuter);
		}
	}
}
