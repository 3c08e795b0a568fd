/*
 * Writes a crew member's highest-ranked default job traits into a label, one line each, up to TopX
 * lines. Only a data selection is shown; with an instance selection or no selection the label
 * keeps its text. When no trait has a positive rank, a fallback string is shown.
 */
using Onyx;
using System;
using System.Linq;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	[ClassTooltip("Populates the attached label with a list of the crewman's top traits.")]
	[RequireComponent(typeof(TMPro.TextMeshPro))]
	public class UIShipCrewTraitListGetter : UIParentShipCrewMemberSelectorListener
	{
		private TMPro.TextMeshPro m_label;

		[Tooltip("The max number of job traits to show.")]
		public int TopX = 3;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			m_label = GetComponent<TMPro.TextMeshPro>();
		}

		protected override void ReloadCharacter()
		{
			// An instance selection takes priority and leaves the label untouched.
			if (ParentInstanceSelector != null && ParentInstanceSelector.SelectedObject != null)
			{
				return;
			}
			else if (ParentDataSelector != null && ParentDataSelector.SelectedObject != null)
			{
				// get the default trait list
				string text = string.Empty;
				int count = 0;
				// Traits are sorted by rank, highest first.
				foreach (var trait in ParentDataSelector.SelectedObject.DefaultTraits.OrderByDescending(GetTraitSortKey))
				{
					// reached the first zero trait -- no need to check any further.
					if (trait.CrewTrait.Rank <= 0)
					{
						break;
					}

					var rank = ShipCrewTraitGameData.GetRankByIndex(trait.CrewTrait.Rank);
					var job = ShipCrewJobGameData.GetJobData(trait.JobType);

					// Each line has the rank's sprite tag and the formatted rank and job name. A
					// job with no data shows its raw job type.
					text += TextTagging.CreateSpriteTag(rank.GetSpriteIcon().SpriteName) + " " + GuiStringTable.Format(3321, rank.GetName(ParentDataSelector.SelectedObject.CharacterStats.Gender), 
											DataObject.IsNullOrEmpty(job) ? "*No Job:" + trait.JobType + "*" : IDisplayNameUtilities.GetName(job)) + "\n";
					++count;
					// The check runs after a line is added, so at least one line appears even when
					// TopX is 0 or less. For ranks 2, 2, 1, 0 and TopX 3, three lines are written.
					if (count >= TopX)
					{
						break;
					}
				}
				if (string.IsNullOrEmpty(text))
				{
					m_label.text = GuiStringTable.GetText(343);
				}
				else
				{
					// Trim drops the trailing newline after the last line.
					m_label.text = text.Trim();
				}
			}
			else
			{
				return;
			}
		}

		private int GetTraitSortKey(ShipCrewJobTraitStructure trait)
		{
			return trait.CrewTrait.Rank;
		}
	}
}
