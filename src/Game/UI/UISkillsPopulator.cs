/*
 * Creates one clone per skill, chosen by active or passive kind and optionally by whether the
 * selected character has the skill. It fills once at Start and again on each selection change when
 * zero-value skills are omitted.
 */
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game.UI
{
	[ClassTooltip("Populates the specified child for each skill in the game.")]
	public class UISkillsPopulator : UIParentSelectorListenerPopulator<CharacterStats>
	{
		[Tooltip("If set, only skills that the selected character actually has will be included.")]
		[SerializeField]
		private bool m_omitIfZero = false;

		[SerializeField]
		public bool m_includeActive = true;

		[SerializeField]
		public bool m_includePassive = true;

		protected override void OnyxStart()
		{
			base.OnyxStart();

			Repopulate();
		}

		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			base.NotifySelectionChanged(selection);

			// The list depends on the character only when zero-value skills are omitted, so other
			// changes keep the current clones.
			if (m_omitIfZero)
			{
				Repopulate();
			}
		}

		private void Repopulate()
		{
			var skills = CustomGameDataLookup.GetAllSkills();

			Populate(0);
			for (int i = 0; i < skills.Count; ++i)
			{
				SkillGameData data = skills[i];

				// passive/active are excluable
				if (data.ActiveSkill && m_includeActive || !data.ActiveSkill && m_includePassive)
				{
					// Skills are omitted only when a selector exists; then a missing character or
					// a CalculateSkill result of 0 drops the skill.
					if (m_omitIfZero && ParentSelector != null && (ParentSelector.SelectedObject == null ||
					                                               ParentSelector.SelectedObject.CalculateSkill(data) ==
					                                               0))
					{
						continue;
					}
					var newItem = ActivateClone<ISelectAnObjectMutable<SkillGameData>>();
					newItem.SelectedObject = data;
					if (newItem is Component)
					{
						((Component)(object)newItem).gameObject.name = newItem.SelectedObject.GetDisplayName();
					}
				}
			}
		}
	}
}
