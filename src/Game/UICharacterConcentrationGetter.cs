using Onyx;
using TMPro;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Fills in the attached label with the number of concentration effects on the selected character.
	/// </summary>
	[RequireComponent(typeof(TextMeshPro))]
	[ClassTooltip("Fills in the attached label with the number of concentration effects on the selected character.")]
	public class UICharacterConcentrationGetter : Game.UI.UIParentSelectorListener<CharacterStats>
	{
		/// <summary>
		/// The attached label to fill.
		/// </summary>
		private TextMeshPro m_label;

		/// <summary>
		/// If set, includes a 'Concentration: ' prefix.
		/// </summary>
        [Tooltip("If set, includes a 'Concentration: ' prefix.")]
		public bool IncludeLabel;

		/// <summary>
		/// If set, the label hides itself if the character has no concentration.
		/// </summary>
        [Tooltip("If set, the label hides itself if the character has no concentration.")]
		public bool HideIfNone;

		/// <summary>
		/// Stored to avoid reevaluating the localization links every frame.
		/// </summary>
		private int m_cachedConcentrationCount = -1;

		#region OnyxBehavior API
		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			m_label = GetComponent<TextMeshPro>();
		}

		/// <summary>
		/// Runs every frame. Refresh returns early while the count is unchanged, so the text is
		/// rebuilt only on a change.
		/// </summary>
		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			Refresh();
		}
		#endregion
		#region base.UIParentSelectorBinder<CharacterStats>
		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			Refresh();
			base.NotifySelectionChanged(selection);
		}
		#endregion

		/// <summary>
		/// Refreshes the amount of concentration a character has.
		/// </summary>
		private void Refresh()
		{
			// No selection counts as zero concentration.
			var concentrationCount = ParentSelector.SelectedObject ? ParentSelector.SelectedObject.GetConcentrationStacks() : 0;

			// The cache starts at -1, so the first Refresh always writes the label, even for a
			// count of 0.
			if (concentrationCount == m_cachedConcentrationCount)
				return;

			m_cachedConcentrationCount = concentrationCount;

			if (concentrationCount == 0 && HideIfNone)
			{
				// The label is hidden by alpha rather than by deactivating its object. Each shown
				// branch sets alpha back to 1.
				m_label.alpha = 0f;
				return;
			}

			if (IncludeLabel)
			{
				m_label.alpha = 1f;
				m_label.text = GuiStringTable.Format(1729, new object[] { IntUtils.ToStringLocal(concentrationCount) });
			}
			else
			{
				m_label.alpha = 1f;
				m_label.text = IntUtils.ToStringLocal(concentrationCount);
			}
		}
	}
}
